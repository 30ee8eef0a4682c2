/*
 * Payloads for purchase events: the unlocked pack's index in DataManager.packNames, or the number
 * of solvers granted.
 */
using System;

public class PurchasePackEventArgs : EventArgs {
	public PurchasePackEventArgs(int packIndex) {
		PackIndex = packIndex;
	}
	
	public int PackIndex { get; protected set; }
}

public class PurchaseSolverPackEventArgs : EventArgs {
	public PurchaseSolverPackEventArgs(int solvers) {
		Solvers = solvers;
	}
	
	public int Solvers { get; protected set; }
}
