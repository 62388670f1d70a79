/*
 * Static hub of five shop events: senders call a Fire method, which passes its arguments unchanged
 * to each handler attached to the matching static event. Handlers run in the order they were
 * attached, on the caller's thread, before Fire returns.
 */
using UnityEngine;

/// <summary>
/// Static event hub for the Pantheon shop. Subscribers must unsubscribe in OnDestroy.
/// </summary>
public class PantheonEvents : MonoBehaviour {
	public delegate void IntAction(int amount);
	public static event IntAction OnChangeWoollet;

	public delegate void ConsumableAction(string description, ConsumableTypes consumable, int woolCost);
	public static event ConsumableAction OnActivateConsumable;

	public delegate void WoolPackAction(WoolPack woolPack);
	public static event WoolPackAction OnPurchaseWoolpack;

	public delegate void TierAction(TierDetails tierDetails);
	public static event TierAction OnActivateTier;

	public delegate void LockedLevelAction(God god, int level, string lockDescription);
	public static event LockedLevelAction OnActivateLockedLevel;

	public static void FireOnChangeWoollet(int amount)
	{
		// A static event with no handlers is null, so each Fire method checks first; invoking null
		// would throw a NullReferenceException.
		if(OnChangeWoollet != null)
			OnChangeWoollet(amount);
	}

	public static void FireOnActivateConsumable(string description, ConsumableTypes consumable, int woolCost)
	{
		if(OnActivateConsumable != null)
			OnActivateConsumable(description, consumable, woolCost);
	}

	/// <summary>
	/// Raises OnPurchaseWoolpack; the event's name is spelled with a lower-case p.
	/// </summary>
	public static void FireOnPurchaseWoolPack(WoolPack woolPack)
	{
		if(OnPurchaseWoolpack != null)
			OnPurchaseWoolpack(woolPack);
	}

	public static void FireOnActivateTier(TierDetails tierDetails)
	{
		if(OnActivateTier != null)
			OnActivateTier(tierDetails);
	}

	public static void FireOnActivateLockedLevel(God god, int level, string lockDescription)
	{
		if(OnActivateLockedLevel != null)
			OnActivateLockedLevel(god, level, lockDescription);
	}
}
