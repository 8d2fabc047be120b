/*
 * Lets the user pick pay items from the AECMERGE file. The full list is loaded once in the
 * constructor. Each change to the filter rebuilds the list box from a filtered copy.
 * SelectedPayItemIds maps selected rows back through that copy, so the list box rows and
 * _shownPayItems must stay in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GalviVio.Data_Classes;
using GalviVio.Data_Loaders;

namespace GalviVio.User_Controls
{
    /// <summary>
    /// The pay items of the AECMERGE file in a multi-select list, with a filter box: a numeric
    /// filter keeps the ids that start with it, other text the descriptions that contain it.
    /// </summary>
    public class PayItemPalette : UserControl
    {
        internal TextBox textBoxPayItemFilter = new TextBox { Dock = DockStyle.Top };
        internal ListBox listBoxPayItems = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, IntegralHeight = false };

        private readonly List<PayItemData> _payItems;
        /// <summary>
        /// Holds the rows of listBoxPayItems in the same order. It is replaced on every filter
        /// change, and clearing the items also clears the selection.
        /// </summary>
        private List<PayItemData> _shownPayItems;

        public PayItemPalette(string aecMergeFilePath)
        {
            Width = 260;
            Height = 200;
            Controls.Add(listBoxPayItems);
            Controls.Add(textBoxPayItemFilter);

            _payItems = PayItemXmlDataLoader.LoadPayItemDataList(aecMergeFilePath);
            textBoxPayItemFilter.TextChanged += (sender, e) => FilterPayItems();
            // Run once here so the list is filled before the user types anything.
            FilterPayItems();
        }

        public List<string> SelectedPayItemIds
        {
            get { return listBoxPayItems.SelectedIndices.Cast<int>().Select(i => _shownPayItems[i].PayItemId).ToList(); }
        }

        public void ClearPayItemFilters()
        {
            textBoxPayItemFilter.Text = "";
        }

        private void FilterPayItems()
        {
            string filter = textBoxPayItemFilter.Text.Trim();
            bool isNumericFilter = Utilities.IsNumericPayItemId(filter);

            // When the filter counts as numeric, an id must begin with it, so 0101 keeps 0101001
            // but not 1010101. Otherwise the filter may appear anywhere in the description,
            // ignoring case, with a missing description treated as empty.
            _shownPayItems = _payItems.Where(p => isNumericFilter
                ? p.PayItemId.StartsWith(filter)
                : (p.Description ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0).ToList();

            listBoxPayItems.Items.Clear();
            listBoxPayItems.Items.AddRange(_shownPayItems.Select(p => p.PayItemId + " - " + p.Description).ToArray());
        }
    }
}
