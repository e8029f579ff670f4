/*
 * A character trie: each node keeps a list of items, and an item is stored at the node reached by
 * following its key one character at a time. Search returns the items stored under exactly that
 * key. GetItemsWhichPrefixesKeyString collects the items of every node along the key's path, so it
 * also returns items whose keys are prefixes of that key, including root items added with an empty
 * key. If items are added under "ab" and "abc", asking for "abcd" returns both.
 */
using System.Collections.Generic;

namespace LORVAREL.Core.Util
{
    public class TrieNode<T>
    {
        private readonly char _key;
        private readonly Dictionary<char,TrieNode<T>> _children;
        private readonly List<T> _items;

        /// <summary>
        /// The root node; its key is never read.
        /// </summary>
        public TrieNode() : this('\0')
        {
        }

        public TrieNode(char key) : this(key, new Dictionary<char, TrieNode<T>>(), new List<T>())
        {
        }

        /// <summary>
        /// Stores the given dictionary and list themselves, so changes made through them appear in
        /// this node.
        /// </summary>
        public TrieNode(char key, Dictionary<char, TrieNode<T>> children, List<T> items)
        {
            _key = key;
            _children = children;
            _items = items;
        }

        public List<T> Items => _items;

        public char Key => _key;
        public Dictionary<char, TrieNode<T>> Children => _children;

        /// <summary>
        /// Returns the node's own list, not a copy. It returns null when the path breaks off, but
        /// an empty list when the node exists and has no items.
        /// </summary>
        public List<T> Search(string keyString, int index=0)
        {
            if (index >= keyString.Length)
            {
                return _items;
            }

            if (_children.TryGetValue(keyString[index], out var nextNode))
            {
                return nextNode.Search(keyString, index + 1);
            }

            return null;
        }

        /// <param name="index">Elements will be found which prefix key[0..index]</param>
        public List<T> GetItemsWhichPrefixesKeyString(string keyString, int index = 0, List<T> result = null)
        {
            // The first call copies this node's items into a new list, and deeper calls append to
            // it, so results run from the shortest key to the longest.
            if (result == null)
            {
                result = new List<T>(_items);
            }
            else
            {
                result.AddRange(_items);
            }
            
            if(index < keyString.Length)
            {
                if (_children.TryGetValue(keyString[index], out var nextNode))
                {
                    nextNode.GetItemsWhichPrefixesKeyString(keyString, index + 1, result);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates missing nodes along the key, then adds the item where the key ends. An empty key
        /// adds to this node, and adding an item twice stores it twice.
        /// </summary>
        internal void AddElement(string keyString, T item, int index = 0)
        {
            if (index >= keyString.Length)
            {
                _items.Add(item);
            }
            else
            {
                if (!_children.TryGetValue(keyString[index], out var nextNode))
                {
                    nextNode = new TrieNode<T>(keyString[index]);
                    this.Children.Add(nextNode._key, nextNode);
                }

                nextNode.AddElement(keyString, item, index + 1);
            }
        }
    }
}
