/*
 * Computes quantities sheet by sheet. The constructor builds the inputs and the result grid and
 * lists the drawing's view frame groups, keeping their ids in a parallel list. On Compute, the
 * chosen group's alignment becomes the baseline. Each view frame in the group then gets its own ad
 * hoc takeoff over that frame's station range and the typed offsets, covering all pay items. Rows
 * from all frames go into one grid, each row tagged with its frame's name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using GalviVio.Data_Classes;
using PELTELIN.CADD.Reports;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace GalviVio.User_Controls
{
    /// <summary>
    /// Quantities of every pay item for each sheet (view frame) of a view frame group.
    /// </summary>
    public class QuantitiesBySheetPalette : TakeoffPalette
    {
        internal ListBox listBoxViewFrameGroups = new ListBox { Width = 250, Height = 100 };
        internal TextBox textBoxOffsetLeft = new TextBox();
        internal TextBox textBoxOffsetRight = new TextBox();
        internal Button buttonCompute = new Button { Text = "Compute", AutoSize = true };
        internal DataGridView dataGridViewQuantities = new DataGridView { Width = 860, Height = 250, ReadOnly = true, AllowUserToAddRows = false };

        private readonly string _aecMergeFilePath;
        /// <summary>
        /// Kept in the same order as the listBoxViewFrameGroups items, so a selected index maps
        /// straight to a group id; both are cleared and refilled together.
        /// </summary>
        private readonly List<ObjectId> _viewFrameGroupIds = new List<ObjectId>();

        public QuantitiesBySheetPalette(string aecMergeFilePath)
        {
            _aecMergeFilePath = aecMergeFilePath;

            AddControl("View Frame Groups:", listBoxViewFrameGroups);
            AddControl("Offset Left:", textBoxOffsetLeft);
            AddControl("Offset Right:", textBoxOffsetRight);
            AddIncludeCheckBoxes();
            AddControl(null, buttonCompute);
            AddControl(null, dataGridViewQuantities);

            // The column names match the SummaryTableData fields copied into each row, with Sheet
            // first for the frame name.
            foreach (string column in new[] { "Sheet", "PayItemNumber", "PayItemDescription", "BeginStation", "EndStation", "Side", "UnitOfMeasure", "QuantityP" })
            {
                dataGridViewQuantities.Columns.Add(column, column);
            }

            buttonCompute.Click += buttonCompute_Click;
            // The list shows the drawing that was active at construction until
            // LoadViewFrameGroupsListBox is called again.
            LoadViewFrameGroupsListBox();
        }

        public void LoadViewFrameGroupsListBox()
        {
            listBoxViewFrameGroups.Items.Clear();
            _viewFrameGroupIds.Clear();

            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // The ids come from the Civil active document, but the transaction is on the
                // AutoCAD active document's database, so both must refer to the same drawing.
                foreach (ObjectId viewFrameGroupId in CivilApplication.ActiveDocument.GetViewFrameGroupIds())
                {
                    listBoxViewFrameGroups.Items.Add(((ViewFrameGroup)tr.GetObject(viewFrameGroupId, OpenMode.ForRead)).Name);
                    _viewFrameGroupIds.Add(viewFrameGroupId);
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// One "AdhocReport" run of all pay items per view frame, over that frame's stations on the
        /// group's alignment.
        /// </summary>
        private void buttonCompute_Click(object sender, EventArgs e)
        {
            // With no group selected the click does nothing, and the grid keeps its earlier
            // results.
            if (listBoxViewFrameGroups.SelectedIndex < 0) return;

            double offsetLeft, offsetRight;
            try
            {
                // Both offsets are parsed before the grid is cleared, so bad input keeps the old
                // rows. An empty box throws and lands in the catch, and parsing follows the
                // current culture.
                offsetLeft = Convert.ToDouble(textBoxOffsetLeft.Text);
                offsetRight = Convert.ToDouble(textBoxOffsetRight.Text);
            }
            catch (System.Exception)
            {
                ShowInvalidEntryMessage("offsets");
                return;
            }

            dataGridViewQuantities.Rows.Clear();
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // SelectedIndex is at least 0 here, and it indexes _viewFrameGroupIds because both
                // lists were filled together.
                ViewFrameGroup viewFrameGroup = (ViewFrameGroup)tr.GetObject(_viewFrameGroupIds[listBoxViewFrameGroups.SelectedIndex], OpenMode.ForRead);
                Alignment alignment = (Alignment)tr.GetObject(viewFrameGroup.AlignmentId, OpenMode.ForRead);

                foreach (ObjectId viewFrameId in viewFrameGroup.GetViewFrameIds())
                {
                    ViewFrame viewFrame = (ViewFrame)tr.GetObject(viewFrameId, OpenMode.ForRead);
                    // Each frame gets a new data object: the baseline stays the group's alignment
                    // while the station window is the frame's own. The include options are read
                    // again for each frame from the same check boxes.
                    QuantityReportsPaletteData quantityReportsPaletteData = ReadIncludeCheckBoxes(new QuantityReportsPaletteData
                    {
                        BaselineAlignmentData = new AlignmentData { ObjectId = alignment.ObjectId, Name = alignment.Name, StartingStation = alignment.StartingStation, EndingStation = alignment.EndingStation },
                        StartingStation = viewFrame.StartStation,
                        EndingStation = viewFrame.EndStation,
                        OffsetLeft = offsetLeft,
                        OffsetRight = offsetRight
                    });

                    // Passing null for the pay item ids asks for every pay item on each object.
                    // Each call also writes the event viewer messages, so a group of five frames
                    // writes five batches.
                    foreach (SummaryTableData row in GalviVio.RunQuantityTakeoff(quantityReportsPaletteData, "AdhocReport", null, _aecMergeFilePath))
                    {
                        dataGridViewQuantities.Rows.Add(viewFrame.Name, row.PayItemNumber, row.PayItemDescription, row.BeginStation, row.EndStation, row.Side, row.UnitOfMeasure, row.QuantityP);
                    }
                }
                // The transaction only reads, and every frame's takeoff runs while it is still
                // open.
                tr.Commit();
            }
        }
    }
}
