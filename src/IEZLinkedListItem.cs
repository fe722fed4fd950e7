/// <summary>
/// Gives items of type T settable prev and next references for chaining them into a list.
/// </summary>
public interface IEZLinkedListItem<T>
{
	T prev { get; set; }
	T next { get; set; }
}
