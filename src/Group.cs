/*
 * Pairs a key of type S with a list of T items; enumerating a group yields its items, and two
 * groups are equal when their keys are equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VOA
{
    public class Group<S, T> : IEnumerable<T>
    {
        public Group(S groupItem, IEnumerable<T> item)
        {
            this.GroupItem = groupItem;
            // Copies the sequence into a new list, so later changes to the source do not alter the
            // group.
            this.Items = new List<T>(item);
        }


        /// <summary>
        /// Item contents are ignored; GetHashCode uses the same key, so equal groups hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            var group = obj as Group<S, T>;
            if (group != null)
            {
                return this.GroupItem.Equals(group.GroupItem);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return GroupItem.GetHashCode();
        }

        public S GroupItem
        {
            get;
            set;
        }

        public IList<T> Items
        {
            get;
            set;
        }

        #region IEnumerable<T> 成员

        public IEnumerator<T> GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }

        #endregion
    }
}
