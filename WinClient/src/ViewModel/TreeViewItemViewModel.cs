/*
 * Turns MenuItem objects into tree nodes that a WPF tree can bind to, and loads their children
 * only on demand. A node that expects children starts with one shared placeholder child, so it
 * shows as expandable. When IsExpanded is first set, the placeholder is removed and the real
 * children are fetched from a data layer manager. That manager is static, created on first use,
 * and shared by every node. Expanding a node also expands its ancestors.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using pelranix;
using WinClient.Helpers;
using WinClient.Core;

namespace WinClient.ViewModel
{
    public class TreeViewItemViewModel : INotifyPropertyChanged
    {
        #region Data

        /// <summary>
        /// A single instance shared by all nodes and recognised by reference, so it never equals a
        /// real child.
        /// </summary>
        private static readonly TreeViewItemViewModel DummyChild = new TreeViewItemViewModel();

        private readonly ObservableCollection<TreeViewItemViewModel> _children;
        private readonly TreeViewItemViewModel _parent;
        private static IUIDataLayerManager _uiDataLayerManager = null;

        private bool _isExpanded;
        private readonly MenuItem _menuItem;

        #endregion // Data

        #region Properties

        private static IUIDataLayerManager UIDataLayerManager
        {
            // Created through the factory on first access and cached for all instances; there is
            // no locking around the creation.
            get { return _uiDataLayerManager ?? (_uiDataLayerManager = UIDataLayerManagerFactory.GetInstance()); }
        }
        #region Construction

        public TreeViewItemViewModel(TreeViewItemViewModel parent, MenuItem menuItem, bool lazyLoadChildren)
        {
            _parent = parent;
            _menuItem = menuItem;
            _children = new ObservableCollection<TreeViewItemViewModel>();

            if (lazyLoadChildren)
            {
                // The placeholder makes the node look expandable before any real children have
                // been loaded.
                _children.Add(DummyChild);
            }
        }

        // This is used to create the DummyChild instance.
        private TreeViewItemViewModel()
        {
        }

        #endregion // Construction

        #endregion // Properties

        #region Menu

        public string Label
        {
            get { return _menuItem.Label; }
        }

        public string Image
        {
            get { return _menuItem.Image; }
        }

        public MenuItem MenuItem
        {
            get
            {
                return _menuItem;
            }
        }
        #endregion

        #region Presentation Members

        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get { return _children; }
        }

        public bool HasDummyChild
        {
            // True only while the lone child is the placeholder; a node with real children or no
            // children returns false.
            get { return this.Children.Count == 1 && this.Children[0] == DummyChild; }
        }

        #endregion // Presentation Members

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                // The notification fires only on a change, but the ancestor and lazy-load steps
                // below run on every set.
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // Expand all the way up to the root.
                if (_isExpanded && _parent != null)
                {
                    // Each parent's setter repeats this step, so expansion climbs until it reaches
                    // a node whose parent is null.
                    _parent.IsExpanded = true;
                }

                // Lazy load the child items, if necessary.
                if (HasDummyChild)
                {
                    // Removing the placeholder first makes HasDummyChild false afterwards, so
                    // children load at most once.
                    Children.Remove(DummyChild);
                    LoadChildren();
                }
            }
        }

        #region Child Node Builder functions

        protected virtual void LoadChildren()
        {
            // Children are built with a null parent, so expanding one never reaches this node and
            // its Parent is null; each child's lazy-load flag comes from HasChild.
            foreach (var child in UIDataLayerManager.GetSubTree(_menuItem, PaymentClientType.AUTO))
            {
                Children.Add(new TreeViewItemViewModel(null, child, UIDataLayerManager.HasChild(child)));
            }
        }

        public TreeViewItemViewModel Parent
        {
            get { return _parent; }
        }

        #endregion // Child Node Builder functions

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion // INotifyPropertyChanged Members
    }
}
