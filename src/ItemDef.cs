/// <summary>
/// An item that a stage hands out and the player drags; it is known by its name.
/// </summary>
[System.Serializable]
public class ItemDef {
	public string itemName;
}
