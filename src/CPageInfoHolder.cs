/// <summary>
/// Contract for an info panel holder: it exposes its container and height, and attaches or detaches
/// an event handler.
/// </summary>
public delegate void PageInfoHolderEventHandler(CPageInfoHolder sender, object[] eventArgs);

public interface CPageInfoHolder {
	FContainer GetHolder();
	void SetEventHandler(PageInfoHolderEventHandler eventHandler);
	void RemoveEventHandler(PageInfoHolderEventHandler eventHandler);
	float Height();
}
