using Xunit;

public class AsyncListTests
{
	[Fact]
	public void AddedAndRemovedItemsTakeEffectOnlyAtSynchronize()
	{
		AsyncList<int> list = new AsyncList<int>();
		list.Add(1);
		list.Add(2);
		Assert.Equal(0, list.Count);
		list.Synchronize();
		list.Remove(1);
		Assert.Equal(2, list.Count);
		list.Synchronize();
		Assert.Equal(new[] { 2 }, list);
	}
}
