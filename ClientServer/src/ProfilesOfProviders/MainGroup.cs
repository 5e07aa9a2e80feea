/*
 * Stores a main group's id, name, comments and blocked flag, with plain property access and no
 * logic.
 */
using System;

namespace ProfilesOfProviders
{
    public class MainGroup
    {
        #region Fields

        /// <summary>
        /// Only the ID property sets this, so the three-argument constructor leaves it 0.
        /// </summary>
        private long id;
        private String name;
        private String comments;
        private bool isblocked;

        #endregion

        public MainGroup()
        {
        }

        /// <summary>
        /// Name comes before comments, and both are strings, so swapping them compiles and is
        /// stored silently.
        /// </summary>
        public MainGroup(String in_name, String in_comments, bool in_isblocked)
        {
            name = in_name;
            comments = in_comments;
            isblocked = in_isblocked;
        }

        #region Properties

        /// <summary>
        /// Id of maingroup
        /// </summary>
        public virtual long ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Name of maingroup
        /// </summary>
        public virtual String Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Comments
        /// </summary>
        public virtual String Comments
        {
            get { return comments; }
            set { comments = value; }
        }

        /// <summary>
        /// Is block maingroup and its subgroups for show in terminal
        /// </summary>
        public virtual Boolean IsBlocked
        {
            // The flag is only stored; nothing in this class applies it to subgroups.
            get { return isblocked; }
            set { isblocked = value; }
        }

        #endregion
    }
}
