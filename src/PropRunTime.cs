/*
 * Exposes the market and tier set on one scene component through static properties, finding it by
 * name or creating it on first access.
 */
using UnityEngine;

public class PropRunTime : MonoBehaviour
{
	private static PropRunTime _instance;
	
	private static PropRunTime Instance
	{
		get
		{
			if(_instance != null) return _instance;
			else
			{
				GameObject runTime = GameObject.Find("PropRunTime");
				
				if(runTime)
					_instance = runTime.GetComponent<PropRunTime>();
				else
				{
					runTime = new GameObject("PropRunTime");
					
					_instance = runTime.AddComponent<PropRunTime>();
				}
				
				return _instance;
			}
		}
	}
	
	public PropMarket market;
	public PropTier tier;
	
	public static PropMarket CurrentMarket
	{
		get
		{
			return Instance.market;
		}
	}
	
	public static PropTier CurrentTier
	{
		get
		{
			return Instance.tier;
		}
	}
	
	void Awake()
	{
		// Awake replaces any cached reference, so the scene's own component wins once it wakes.
		_instance = this;
	}
}
