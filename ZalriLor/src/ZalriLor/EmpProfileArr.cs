/*
 * A typed ObservableCollection of EmpProfile items that raises change notifications whenever items
 * are added, removed or replaced.
 */
using System.Collections.ObjectModel;
using UserControlEx;

namespace ZalriLor
{
    public class EmpProfileArr : ObservableCollection<EmpProfile>
    {
		#region Constructors 

        public EmpProfileArr(){}
		
		#endregion
    }
}
