/*
 * Scrollable viewer with auto scroll bars and a white background, whose content is a FlowPanel
 * that holds the module-name row under key "Program" at row 0, which ScanLoop maps to
 * ProgramHandler. The box's FlowList is set from that panel's FlowList. With initFunction set, it
 * also builds a starter layout: a spacer, a function block and a closing spacer. Edits to the
 * module-name text are copied into the box's SpaceName.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AldeTia
{
    public class ScrollBase : ScrollViewer
    {
        public ScrollBase(FlowBox box, bool initFunction)
        {
            Box = box;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Background = Brushes.White;
            ContentPanel = new FlowPanel(Box) { Name = "ContentPanel", DockLevel = 0 };
            Box.FlowList = ContentPanel.FlowList;
            Content = ContentPanel;
            FlowModuleName = new FlowName(Box) { Name = "ModuleName", KeyWord = "Module", Background = Brushes.LightGray, BorderThickness = new Thickness(1) };
            ContentPanel.InsertRow(FlowModuleName, 0, "Program", true);
            FlowModuleName.IdTextBox.TextChanged += IdTextBlock_TextChanged;
            // Outer rows: 0 module name, 1 spacer, 2 function, 3 spacer. Inside the function: 0
            // spacer, 1 header, 2 spacer, 3 Result "1", 4 spacer.
            if (initFunction)
            {
                ContentPanel.InsertRow(new FlowSpace(Box) { LineVisibility = false }, 1, "Space");
                FlowFunction f = new FlowFunction(box);
                ContentPanel.InsertRow(f, 2, "Function", false);
                FlowSpace4 space = new FlowSpace4(box);
                f.InsertRow(space, 0, "Space4");
                f.HeaderPanel = new FlowArgs(Box) { KeyWord = "Function", IdText = "Name" };
                f.InsertRow(f.HeaderPanel, 1, "FunctionHeader", false);
                f.HeaderPanel.SetRoundShape();
                f.InsertRow(new FlowSpace(Box), 2, "Space");
                f.ResultPanel = new FlowResult(box) { IdText = "1", KeyWord = "Result" };
                f.InsertRow(f.ResultPanel, 3, "Result", false);
                FlowSpace4 space4 = new FlowSpace4(box);
                f.InsertRow(space4, 4, "Space4");
                ContentPanel.InsertRow(new FlowSpace(Box) { LineVisibility = false }, 3, "Space");
            }
        }

        /// <summary>
        /// Keeps Box.SpaceName in step with the text typed into the module-name row.
        /// </summary>
        private void IdTextBlock_TextChanged(object sender, TextChangedEventArgs e)
        {
            Box.SpaceName = FlowModuleName.IdText;
        }

        public FlowBox Box { get; set; }
        public FlowPanel ContentPanel { get; set; }
        /// <summary>
        /// The setter writes both the row's text and Box.SpaceName.
        /// </summary>
        public string ModuleName { get { return FlowModuleName.IdText; } set { FlowModuleName.IdText = value; Box.SpaceName = value; } }

        public FlowName FlowModuleName { get; set; }
        public delegate void DefaultWidthChangedHandler(object sender, FlowEventArgs e);
        /// <summary>
        /// A static event, shared by all instances; OnDefaultWidthChanged raises it only when at
        /// least one handler is attached.
        /// </summary>
        public static event DefaultWidthChangedHandler DefaultWidthChanged;
        protected static void OnDefaultWidthChanged(object sender, FlowEventArgs e) { DefaultWidthChanged?.Invoke(sender, e); }
    }

    public class FlowEventArgs : EventArgs
    {
        public double Value { get; set; }
    }
}
