using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Base of the sparse arrays that hold the records of a <see cref="RecordCollectionBase"/>;
	/// the array creates the records it is asked for through <see cref="CreateItem"/>.
	/// </summary>
	internal abstract class RecordSparseArrayBase : SparseArray, ICreateItemCallback
	{
		private RecordCollectionBase _ownerCollection;

		internal RecordSparseArrayBase(RecordCollectionBase ownerCollection, bool manageScrollCounts, int factor, float growthFactor)
			: base(manageScrollCounts, factor, growthFactor)
		{
			_ownerCollection = ownerCollection;
		}

		internal DataPresenterBase DataPresenter
		{
			get { return _ownerCollection.DataPresenter; }
		}

		internal RecordCollectionBase OwnerCollection
		{
			get { return _ownerCollection; }
		}

		public abstract object CreateItem(SparseArray array, int relativeIndex);

		internal abstract void EnsureAllItemsCreated();

		internal abstract Record GetItem(int index, bool create);

		internal abstract Record[] ToArray(bool create);
	}
}
