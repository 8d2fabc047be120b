/*
 * Base control for the takeoff screens. Derived screens call AddControl and AddIncludeCheckBoxes,
 * which stack everything in call order in one top-down scrolling panel, and then call
 * ReadIncludeCheckBoxes to copy the four include boxes into their PaletteData. Two static helpers
 * fill an alignment picker and warn about bad input.
 */
using System.Windows.Forms;
using GalviVio.Data_Classes;

namespace GalviVio.User_Controls
{
    /// <summary>
    /// What the takeoff screens share: their controls stacked top to bottom and the four include
    /// check boxes that every takeoff run reads.
    /// </summary>
    public class TakeoffPalette : UserControl
    {
        /// <summary>
        /// The boxes exist from construction, so ReadIncludeCheckBoxes works even if
        /// AddIncludeCheckBoxes was never called. A box that was never shown just reads as
        /// unchecked.
        /// </summary>
        public CheckBox checkBoxIncludeXrefFiles = new CheckBox { Text = "Include Xref Files", AutoSize = true };
        internal CheckBox checkBoxIncludeEntityManagerObjects = new CheckBox { Text = "Include Entity Manager Objects", AutoSize = true };
        internal CheckBox checkBoxIncludeNonAlignmentAssociatedObjects = new CheckBox { Text = "Include Non-Alignment Associated Objects", AutoSize = true };
        internal CheckBox checkBoxIncludeDrainageObjects = new CheckBox { Text = "Include Drainage Objects", AutoSize = true };

        /// <summary>
        /// Keeps every control in one column, scrolling rather than wrapping into a second column
        /// when the palette is short.
        /// </summary>
        private readonly FlowLayoutPanel flowLayoutPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };

        public TakeoffPalette()
        {
            Controls.Add(flowLayoutPanel);
        }

        /// <summary>
        /// Adds a label, when labelText is given, and the control under it.
        /// </summary>
        protected void AddControl(string labelText, Control control)
        {
            // A null labelText skips the label, but an empty string still adds one. The label goes
            // in first, so it sits right above its control.
            if (labelText != null) { flowLayoutPanel.Controls.Add(new Label { Text = labelText, AutoSize = true }); }
            flowLayoutPanel.Controls.Add(control);
        }

        protected void AddIncludeCheckBoxes()
        {
            flowLayoutPanel.Controls.AddRange(new Control[] { checkBoxIncludeXrefFiles, checkBoxIncludeEntityManagerObjects, checkBoxIncludeNonAlignmentAssociatedObjects, checkBoxIncludeDrainageObjects });
        }

        /// <summary>
        /// Sets only the four include flags and hands back the same object, typed as the caller's
        /// PaletteData subclass, so the call can be chained.
        /// </summary>
        protected T ReadIncludeCheckBoxes<T>(T paletteData) where T : PaletteData
        {
            paletteData.IncludeXrefFiles = checkBoxIncludeXrefFiles.Checked;
            paletteData.IncludeEntityManagerObjects = checkBoxIncludeEntityManagerObjects.Checked;
            paletteData.IncludeNonAlignmentAssociatedObjects = checkBoxIncludeNonAlignmentAssociatedObjects.Checked;
            paletteData.IncludeDrainageObjects = checkBoxIncludeDrainageObjects.Checked;
            return paletteData;
        }

        /// <summary>
        /// Fills an alignment combo box with the active drawing's alignments, "&lt;None&gt;" first.
        /// </summary>
        protected static void LoadAlignmentComboBox(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.AddRange(Utilities.GetComboBoxAlignmentData().ToArray());
            // Throws ArgumentOutOfRangeException if the returned list is empty.
            comboBox.SelectedIndex = 0;
        }

        protected static void ShowInvalidEntryMessage(string entries)
        {
            // entries is dropped into the sentence as given: "station values" gives "Please enter
            // valid station values."
            MessageBox.Show("Please enter valid " + entries + ".", "PELTELIN Takeoff Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
