/*
 * Resolves a list source to the list a binding should use, descending into a named sub-list when
 * the source holds a list of lists.
 */
using System.Collections;
using System.ComponentModel;

namespace MelriLia.GTP
{
    class ListSourceHelper
    {
        internal static System.Collections.IList ResolveListCollectionToIList(IListSource ls, string DataMember)
        {
            if (ls == null) return null;
            if (!ls.ContainsListCollection) return ls.GetList();

            IList l = ls.GetList();

            ITypedList tlist = l as ITypedList;
            if (tlist == null) return ls.GetList();

            PropertyDescriptorCollection pdc = tlist.GetItemProperties(new PropertyDescriptor[0]);
            if (pdc == null || pdc.Count == 0) return null;

            if (DataMember == null) DataMember = "";
            // A null or empty member selects the first property; otherwise the lookup ignores
            // case, and the sub-list is read from the first row of the outer list.
            PropertyDescriptor pd = (DataMember == "") ? pdc[0] : pdc.Find(DataMember, true);
            if (pd != null)
                return pd.GetValue(l[0]) as IList; //Запрошенный подсписок
            else
                return null;
        }
    }
}
