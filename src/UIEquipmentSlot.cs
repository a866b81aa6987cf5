using UnityEngine;

/// <summary>
/// Equipment slot listens for clicks on the specified items and tells its associated equipment
/// to put the selected item into the specified slot. If the selected item goes into that slot,
/// the existing item will be put back into its place.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// With no equipment assigned, the slot shows nothing, and Replace hands the item back
	/// unchanged, so the held item is kept.
	/// </summary>
	protected override InvGameItem observedItem
	{
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
