/*
 * Handles in-app purchases through Amazon IAP on the Amazon market and through Google Play billing
 * elsewhere, choosing the backend in each method from PropRunTime.CurrentMarket. Awake creates the
 * store's manager object, Start starts the store, and OnEnable hooks its callbacks; pausing and
 * resuming stop and restart Google billing. A pack purchase maps a DataManager pack index onto the
 * parallel packNames and PurchasePackIDs arrays, and a solver purchase maps its index onto
 * ConsumableIDs. Every success path ends in PurchaseSucceeded, which records the purchase, raises
 * PurchaseSuccessfulEvent, then unlocks a pack or adds solvers and raises the matching event.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseManager : MonoBehaviour {
				
	/**
	 * Google IAB public key.
	 */
	public const string publicKeyGoogleIAB = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
	private static string[] _purchasePackIDs;
	private static string[] _consumableIDs;
	
	/// <summary>
	/// False until the Google store reports support; reset on every pause.
	/// </summary>
	private static bool _isBillingSupported;
		
	/// <summary>
	/// Pack names sold in the store. Position i matches PurchasePackIDs[i] in both markets, so the
	/// two arrays must keep the same length and order.
	/// </summary>
	public static string[] packNames = {"Pack4", "Pack5", "Pack6", "2012_12", "2013_01"};
	
	/**
	 * Triggered when an in app purchase succeeds
	 */
	public static event System.EventHandler PurchaseSuccessfulEvent;
	
	/**
	 * Triggered when a puzzle pack has been purchased
	 */
	public static event System.EventHandler<PurchasePackEventArgs> PurchasedLevelPackEvent;
	
	/**
	 * Triggered when a solver pack has been purchased
	 */
	public static event System.EventHandler<PurchaseSolverPackEventArgs> PurchasedSolverPackEvent;
	
	/**
	 * Reference to GameObjects
	 */
	public GameObject AppleManager;
	public GameObject AmazonManager;
	public GameObject GoogleManager;
	
	/**
	 * Returns true if any content has been purchased.
	 */
	public static bool PurchasedContent {
		get {
			// The answer is cached under DidPurchaseContent. Once that key exists, it alone is
			// read and the packs are not checked again, so a stored 0 changes only when
			// PurchaseSucceeded writes 1.
			if(EncryptedPlayerPrefs.HasKey("DidPurchaseContent")) {
				return EncryptedPlayerPrefs.GetInt("DidPurchaseContent", 0) == 1;
			} else {
				bool purchased = false;
				for(int i = 0; i < packNames.Length; i++) {
					// Each store pack is located in DataManager's list, because DidPurchasePack
					// takes a DataManager index.
					int index = MyExtensions.IndexOf(DataManager.packNames, packNames[i]);
					if(DidPurchasePack(index)) {
						purchased = true;
						break;	
					}
				}
				if(purchased) {
					EncryptedPlayerPrefs.SetInt("DidPurchaseContent", 1);
				} else {
					EncryptedPlayerPrefs.SetInt("DidPurchaseContent", 0);
				}
				return purchased;
			}
		}
	}
	
	/**
	 * Initialization
	 */
	void Awake() {
		InitManager();
	}
	
	void Start() {
		StartManager();
	}
	
	void OnEnable() {
		AddListeners();
	}
	
	void OnDisable() {
		RemoveListeners();	
	}
	
	/**
	 * Called when When the application looses focus or regains it
	 */
	void OnApplicationPause(bool pause) {
		if(!pause) {
			ResumeTarget();
		} else {
			PauseTarget();
		}
	}
	
	public static void PurchasePuzzlePack(int index) {
		PurchasePuzzlePackTarget(index);
	}
	
	public static void PurchaseSolverPack(int index) {
		PurchaseSolverPackTarget(index);
	}
	
	public static void RestorePurchases() {
		RestorePurchasesTarget();	
	}
	
	private static int SolverCountForPack(int packIndex) 
	{
		// Maps a ConsumableIDs position to a solver count: 0 gives 5, 1 gives 50, and any other
		// index gives 250.
		switch(packIndex) {
			case 0:
				return 5;
			case 1:
				return 50;
			default:
				return 250;
		}
	}

	/**
	 * Returns an array of IDs.
	 */
	private static string[] PurchasePackIDs
	{
		get {
			// Built on first use with the current market's IDs and kept for the session.
			if(_purchasePackIDs == null) {
				if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
					_purchasePackIDs = new string[] {"LUMEP2", "LUMMP2", "LUMHP2", "LUMDEC12", "LUMJAN13"};
				} else {
	           		_purchasePackIDs = new string[] {"thlum_iap_ep2", "thlum_iap_mp2", "thlum_iap_hp2", "thlum_iap_dec2012", "thlum_iap_jan2013"};
				}
			}
			return _purchasePackIDs;
		}
	}
	
	/**
	 * Returns an array of IDs.
	 */
	private static string[] ConsumableIDs
	{
		get {
			if(_consumableIDs == null) {
				if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
					_consumableIDs = new string[] {"LUMSP1", "LUMSP2", "LUMSP3"};
				} else {
	           		_consumableIDs = new string[] {"thlum_iap_sp1", "thlum_iap_sp2", "thlum_iap_sp3"};
				}
			}
			return _consumableIDs;
		}
	}
	
	private void InitManager() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			Object.Instantiate(AmazonManager);
		} else {
			Object.Instantiate(GoogleManager);
		}
	}
	
	private void StartManager() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			// Asks Amazon for item data for all eight products: five packs followed by three
			// solver packs.
			AmazonIAP.initiateItemDataRequest(AllProductIDs());
		} else {
			IABAndroid.init(publicKeyGoogleIAB);
		}
	}
	
	private void AddListeners() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			AmazonIAPManager.purchaseFailedEvent += this.purchaseFailedEvent;
			AmazonIAPManager.purchaseSuccessfulEvent += this.purchaseSuccessfulEvent;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += this.purchaseUpdatesRequestSuccessfulEvent;
		} else {
			IABAndroidManager.billingSupportedEvent += this.billingSupportedEvent;
			IABAndroidManager.purchaseSucceededEvent += this.purchaseSucceededEvent;
			IABAndroidManager.purchaseFailedEvent += this.purchaseFailedEvent;
			IABAndroidManager.transactionsRestoredEvent += this.transactionsRestoredEvent;
			IABAndroidManager.transactionRestoreFailedEvent += this.transactionRestoreFailedEvent;
			IABAndroidManager.purchaseCancelledEvent += this.purchaseCancelledEvent;
		}
	}
	
	private void RemoveListeners() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			AmazonIAPManager.purchaseFailedEvent -= this.purchaseFailedEvent;
			AmazonIAPManager.purchaseSuccessfulEvent -= this.purchaseSuccessfulEvent;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= this.purchaseUpdatesRequestSuccessfulEvent;
		} else {
			IABAndroidManager.billingSupportedEvent -= this.billingSupportedEvent;
			IABAndroidManager.purchaseSucceededEvent -= this.purchaseSucceededEvent;
			IABAndroidManager.purchaseFailedEvent -= this.purchaseFailedEvent;
			IABAndroidManager.transactionsRestoredEvent -= this.transactionsRestoredEvent;
			IABAndroidManager.transactionRestoreFailedEvent -= this.transactionRestoreFailedEvent;
			IABAndroidManager.purchaseCancelledEvent -= this.purchaseCancelledEvent;
		}
	}
	
	private void PauseTarget() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			return;
		}
		// Purchases are refused until billingSupportedEvent confirms support after the re-init on
		// resume.
		_isBillingSupported = false;
		IABAndroid.stopBillingService();
	}
	
	private void ResumeTarget() {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			AmazonIAP.initiateItemDataRequest(AllProductIDs());
		} else {
			IABAndroid.init(publicKeyGoogleIAB);
		}
	}
	
	private static void PurchaseItem(string purchaseName) {
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			AmazonIAP.initiatePurchaseRequest(purchaseName);
		} else {
			// On Google, a purchase made before billing is confirmed is turned into a
			// PurchaseFailed alert instead of a store request.
			if(!_isBillingSupported) {
				Etcetera.ShowAlert(Etcetera.AlertType.PurchaseFailed);
				return;
			}
			IABAndroid.purchaseProduct(purchaseName);
		}
	}
	
	private static void PurchasePuzzlePackTarget(int index) {
		System.String fullName = DataManager.packNames[index];
		int curIndex = MyExtensions.IndexOf(packNames, fullName);
		// Packs missing from packNames are not sold, so no request is made for them.
		if(curIndex != -1) {
			PurchaseItem(PurchasePackIDs[curIndex]);
		}
	}
	
	private static void PurchaseSolverPackTarget(int index) {
		// The index is a ConsumableIDs position from 0 to 2; PurchaseSucceeded maps it back to a
		// solver count.
		PurchaseItem(ConsumableIDs[index]);		
	}

	private static void RestorePurchasesTarget() {
		// Restoring is requested only from Google; Amazon receipts arrive through
		// purchaseUpdatesRequestSuccessfulEvent.
		if(PropRunTime.CurrentMarket == PropMarket.AmazonMobile) {
			return;
		}
		IABAndroid.restoreTransactions();
	}
	
	public static bool DidPurchasePack(int index) {
		System.String fullName = DataManager.packNames[index];
		int curIndex = MyExtensions.IndexOf(packNames, fullName);
		// Packs that the store does not sell count as already owned.
		if(curIndex == -1) {
			return true;
		}
		// A plain PlayerPrefs flag stored under the product ID is moved into encrypted storage
		// under the pack name and then deleted, so later checks read only the encrypted value.
		if(PlayerPrefs.GetInt(PurchasePackIDs[curIndex], 0) == 1) {
			PlayerPrefs.DeleteKey(PurchasePackIDs[curIndex]);
			EncryptedPlayerPrefs.SetInt(packNames[curIndex], 1);
			return true;
		} else {
			return EncryptedPlayerPrefs.GetInt(packNames[curIndex], 0) == 1;
		}
	}
	
	private string[] AllProductIDs() {
		// Pack IDs come first and solver IDs follow them, so with five packs and three solvers the
		// solver IDs fill positions 5 to 7.
		string[] allProductIDs = new string[PurchasePackIDs.Length + ConsumableIDs.Length];
		PurchasePackIDs.CopyTo(allProductIDs, 0);
		ConsumableIDs.CopyTo(allProductIDs, PurchasePackIDs.Length);
		return allProductIDs;
	}
	
	private void PurchaseSucceeded(string productID) {
		// The flag and the general event come first, so AdManager removes ads even for a product
		// ID that matches neither list.
		EncryptedPlayerPrefs.SetInt("DidPurchaseContent", 1);
		if(PurchaseSuccessfulEvent != null) {
			PurchaseSuccessfulEvent.Invoke(this, System.EventArgs.Empty);
		}
		SoundManager.Play(SoundClip.Victory);
		// A product ID is looked up among the packs first and then among the consumables. For
		// example, the ID at PurchasePackIDs[3] unlocks packNames[3], found again in DataManager's
		// list.
		int index = MyExtensions.IndexOf(PurchasePackIDs, productID);
		if(index != -1) {
			int purchaseIndex = MyExtensions.IndexOf(DataManager.packNames, packNames[index]);
			DataManager.UnlockLevelPack(purchaseIndex);
			if(PurchasedLevelPackEvent != null) {
				PurchasedLevelPackEvent.Invoke(this, new PurchasePackEventArgs(purchaseIndex));
			}
		} else {
			index = MyExtensions.IndexOf(ConsumableIDs, productID);
			if(index != -1) {
				int solvers = SolverCountForPack(index);
				DataManager.AddSolvers(solvers);
				if(PurchasedSolverPackEvent != null) {
					PurchasedSolverPackEvent.Invoke(this, new PurchaseSolverPackEventArgs(solvers));
				}
			}
		}
	}
	
	/**
	 * Called when billing is supported.
	 */
	void billingSupportedEvent(bool isSupported) {
		// Each report from the Google store replaces the previous value, which PurchaseItem checks
		// before every request.
		_isBillingSupported = isSupported;	
	}
	
	/**
	 * Called when the purchase has been successful
	 */
	private void purchaseSucceededEvent(string productId, string developerPayload) {
		PurchaseSucceeded(productId);
	}

	/**
	 * Called when the purchase fails
	 */
	private void purchaseFailedEvent(string productId, string developerPayload) {
		Etcetera.ShowAlert(Etcetera.AlertType.PurchaseFailed);
	}

	/**
	 * Called when the transactions have been restored.
	 */
	private void transactionsRestoredEvent() {
		Etcetera.ShowAlert(Etcetera.AlertType.RestoreSuccessful);
	}
	
	/**
	 * Called when the transactions failed to restore.
	 */
	private void transactionRestoreFailedEvent(string error) {
		Etcetera.ShowAlert(Etcetera.AlertType.RestoreFailed);
	}
	
	/**
	 * Called when a purchase was cancelled by the user.
	 */
	private void purchaseCancelledEvent(string productId, string developerPayload) {
		// A cancelled purchase is only logged; no alert is shown.
		Flurry.LogEvent("s_CancelIAP", false);
	}
	
	/**
	 * Called when the purchase fails
	 */
	private void purchaseFailedEvent(string reason) {
		Etcetera.ShowAlert(Etcetera.AlertType.PurchaseFailed);
	}
	
	/**
	 * Called when the purchase was successful.
	 */
	private void purchaseSuccessfulEvent(AmazonReceipt receipt) {
		PurchaseSucceeded(receipt.sku);
	}
	
	/**
	 * Called when purchase updates are called
	 */
	private void purchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<AmazonReceipt> receipts) {
		// Each receipt runs through the normal success path, so every restored purchase raises the
		// purchase events and plays the victory sound again.
		for(int i = 0; i < receipts.Count; i++) {
			purchaseSuccessfulEvent(receipts[i]);
		}
	}
}
