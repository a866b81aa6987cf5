using UnityEngine;

/// <summary>
/// Component that listens for UI events like clicking, converting them into actions
/// to place the currently selected item into the specified storage at the specified slot.
/// If we're moving items within the same storage, the two slots' items are swapped.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	/// <summary>
	/// Index into the storage. Without a storage, the slot shows nothing and Replace returns the
	/// item unchanged.
	/// </summary>
	public int slot = 0;

	protected override InvGameItem observedItem
	{
		get { return (storage != null) ? storage.GetItem(slot) : null; }
	}

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
