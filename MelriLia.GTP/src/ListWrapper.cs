using System.ComponentModel;
using System.Collections;
namespace MelriLia.GTP
{
	/// <summary>
	/// Wraps an IList so that it can be used where an IListSource is expected.
	/// </summary>
	/// <remarks>
	/// To use it, one simply constructs a ListWrapper around the list
	/// and passes the ListWrapper object in place of the list.
	/// </remarks>
	public class ListWrapper : IListSource
	{
		private IList list;
		public ListWrapper(IList aList)
		{
			list = aList;
		}
		/// <summary>
		/// Always false: GetList() is the list of items itself, not a list of lists.
		/// </summary>
		public bool ContainsListCollection
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Returns the wrapped list itself, so changes to it show through.
		/// </summary>
		public System.Collections.IList GetList()
		{
			return list;
		}

	}
}
