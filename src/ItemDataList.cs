/// <summary>
/// One shop category as stored in StreamingAssets/ItemData.
/// </summary>
[System.Serializable]
public class ItemDataList {
	public string name;
	public ItemCategory itemCategory;
	public ItemData[] itemData;
}
