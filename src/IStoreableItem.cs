/// <summary>
/// An item ItemStorage can hold and find by id.
/// </summary>
public interface IStoreableItem
{
	string GetId();
}
