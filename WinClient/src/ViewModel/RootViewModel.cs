/*
 * Wraps each top-level group item in a TreeViewItemViewModel with no parent, asking the data layer
 * whether that item has children. The roots are exposed as a read-only list.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace WinClient.ViewModel
{
    /// <summary>
    /// ViewModel for the top-level tree items.
    /// </summary>
    public class RootViewModel
    {
        #region Data

        readonly ReadOnlyCollection<TreeViewItemViewModel> _roots;

        #endregion // Data

        #region Constructor

        /// <summary>
        /// Create TreeViewItemViewModel for collection of root tree menu
        /// </summary>
        public RootViewModel(System.Collections.Generic.IEnumerable<pelranix.RootGroupItem> roots)
        {
            // ToList runs the query once, so HasChild is called once per root here and not again
            // on each enumeration of Roots.
            this._roots = new ReadOnlyCollection<TreeViewItemViewModel>(roots
                .Select(root => new TreeViewItemViewModel(null, root, Helpers.UIDataLayerManagerFactory.GetInstance().HasChild(root))).ToList());
        }

        #endregion // Constructor

        #region Properties

        public ReadOnlyCollection<TreeViewItemViewModel> Roots
        {
            get { return this._roots; }
        }

        #endregion // Properties
    }
}
