/*
 * A quote line that is plain text, a splitter or a priced article line, with child lines that form
 * a tree. PriceSum is derived from SinglePrice and Quantity and is never stored. The copy
 * constructor and Clone duplicate the whole child tree but share the Artikel object. Equality
 * checks every scalar field, the article only by its ID, and the children in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Materials
{
    public class QuoteTaskItem : IEquatable<QuoteTaskItem>
    {
        public bool IsText { get; set; }

        public bool IsSplitter { get; set; }
        /// <summary>
        /// This is used as order and little description at the same time.
        /// Should be something like the ordering Number like 3), 2.), 2.1.) or 2.1.1.).
        /// </summary>
        public string ItemIndex { get; set; }

        public LORVAREL.Core.Materials.Office.Artikel InternalItem { get; set; }

        public string QuoteName { get; set; }

        public decimal Quantity { get; set; }

        public string Unit { get; set; }

        public LORVAREL.Core.Values.Money SinglePrice { get; set; }

        /// <summary>
        /// Recomputed on every read, so it follows later changes to SinglePrice or Quantity; for
        /// example, Quantity 3 gives three times SinglePrice.
        /// </summary>
        public LORVAREL.Core.Values.Money PriceSum { get => SinglePrice * Quantity; }

        public decimal TaxFactor { get; set; }
        public string Notes { get; set; } = "";
        
        public bool LinkToChildrenSum { get; set; } = false;
        /// <summary>
        /// Starts as an empty list, but the copy constructor keeps a null list of its source as
        /// null, so code walking the tree cannot assume this is non-null.
        /// </summary>
        public List<QuoteTaskItem> Children { get; set; } = new List<QuoteTaskItem>();

        public QuoteTaskItem(QuoteTaskItem obj) // copy constructor, shares the referenced item, copies the children
        {
			this.IsText = obj.IsText;
			this.IsSplitter = obj.IsSplitter;
			this.ItemIndex = obj.ItemIndex;
			this.InternalItem = obj.InternalItem;
			this.QuoteName = obj.QuoteName;
			this.Quantity = obj.Quantity;
			this.Unit = obj.Unit;
			this.SinglePrice = obj.SinglePrice;
			this.TaxFactor = obj.TaxFactor;
			this.Notes = obj.Notes;
			this.LinkToChildrenSum = obj.LinkToChildrenSum;
			var tmp = obj.Children;
            // Each child goes through this same constructor, so the whole subtree is duplicated
            // down to the leaves, while every copy still shares its InternalItem with the
            // original.
            this.Children = tmp == null ? null : tmp.SelectList(x => new QuoteTaskItem(x));
        }

        /// <summary>
        /// Notes start empty, LinkToChildrenSum is false and the item has no children.
        /// </summary>
        public QuoteTaskItem(bool isText, bool isSplitter, string itemIndex, LORVAREL.Core.Materials.Office.Artikel internalItem, string quoteName, decimal quantity, string unit, LORVAREL.Core.Values.Money singlePrice, decimal taxFactor)
		{
			IsText = isText;
			IsSplitter = isSplitter;
			ItemIndex = itemIndex;
			InternalItem = internalItem;
			QuoteName = quoteName;
			Quantity = quantity;
			Unit = unit;
			SinglePrice = singlePrice;
			TaxFactor = taxFactor;

			Notes = "";
			LinkToChildrenSum = false;
			Children = new List<QuoteTaskItem>();
		}

		public QuoteTaskItem(bool isText, bool isSplitter, string itemIndex, LORVAREL.Core.Materials.Office.Artikel internalItem, string quoteName, decimal quantity, string unit, LORVAREL.Core.Values.Money singlePrice, decimal taxFactor, string notes, bool linkToChildren, List<QuoteTaskItem> children = null)
        {
			IsText = isText;
			IsSplitter = isSplitter;
			ItemIndex = itemIndex;
			InternalItem = internalItem;
			QuoteName = quoteName;
			Quantity = quantity;
			Unit = unit;
			SinglePrice = singlePrice;
			TaxFactor = taxFactor;
			Notes = notes;
			LinkToChildrenSum = linkToChildren;
			// A given list is used as is, not copied, so the caller and this item share it; null
			// becomes a new empty list.
			Children = children ?? new List<QuoteTaskItem>();
        }

		/// <summary>
		/// Only the property initializers run: Notes empty, LinkToChildrenSum false and Children an
		/// empty list; strings stay null and numbers zero.
		/// </summary>
		public QuoteTaskItem()
		{
		}

		public QuoteTaskItem Clone() => new QuoteTaskItem(this);

		public override bool Equals(object obj)
        {
            return Equals(obj as QuoteTaskItem);
        }

        /// <summary>
        /// Two items without an article count as equal on that field. Children match when they are
        /// the same list object or when both are non-null and equal pairwise in order, which
        /// recurses into this method. A null list and an empty list do not match.
        /// </summary>
        public bool Equals(QuoteTaskItem other)
        {
            return other != null &&
                   IsText == other.IsText &&
                   IsSplitter == other.IsSplitter &&
                   ItemIndex == other.ItemIndex &&
                   InternalItem?.ID == other.InternalItem?.ID &&
                   QuoteName == other.QuoteName &&
                   Quantity == other.Quantity &&
                   Unit == other.Unit &&
                   SinglePrice.Equals(other.SinglePrice) &&
                   PriceSum.Equals(other.PriceSum) &&
                   TaxFactor == other.TaxFactor &&
                   Notes == other.Notes &&
                   LinkToChildrenSum == other.LinkToChildrenSum &&
                   (ReferenceEquals(Children, other.Children) || (Children != null && other.Children != null && Children.SequenceEqual(other.Children)));
        }

        /// <summary>
        /// Notes, LinkToChildrenSum, Children and PriceSum are left out of the hash, so items that
        /// differ only there get the same value; an item without an article adds 0 for it.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -1291577819;
            hashCode = hashCode * -1521134295 + IsText.GetHashCode();
            hashCode = hashCode * -1521134295 + IsSplitter.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ItemIndex);
            hashCode = hashCode * -1521134295 + (InternalItem!=null ? EqualityComparer<LORVAREL.Core.Materials.Office.Artikel>.Default.GetHashCode(InternalItem) : 0);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(QuoteName);
            hashCode = hashCode * -1521134295 + Quantity.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Unit);
            hashCode = hashCode * -1521134295 + EqualityComparer<LORVAREL.Core.Values.Money>.Default.GetHashCode(SinglePrice);
            hashCode = hashCode * -1521134295 + TaxFactor.GetHashCode();
            return hashCode;
        }
    }
}
