/*
 * Writes the worksheet's boxes to a stream as a flat sequence of blocks and rebuilds them from
 * such a stream. Each block starts with an int version key, an int BoxType code and a long length.
 * Most payloads are built in a MemoryStream first so the length is known before the header goes
 * out; the page lock, units-enabled and demo blocks instead carry their value in the length field
 * and have no payload. SaveFile numbers every box and then writes the groups in a fixed order, and
 * LoadFile reads headers until the stream ends, dispatching on type code and version key.
 * Extension blocks precede their box and are parked in static fields until that box is read, and
 * parent links stored as reference numbers are resolved either at once or by SetReferenceBoxes
 * after the loop.
 */
namespace Alravio {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using TelvoVio;
    using System.Drawing;
    using System.Windows.Media.Imaging;
    using System.Windows.Documents;

    using Brushes = System.Windows.Media.Brushes;
    using Image = System.Windows.Controls.Image;
    using Color = System.Windows.Media.Color;
    using Size = System.Windows.Size;
    using Point = System.Windows.Point;
    using FontFamily = System.Windows.Media.FontFamily;
    using EvbeTra;
    using System.Windows.Markup;
    using System.Windows.Ink;
    using EvbeTra.Units;

    public static class Store {

        /// <summary>
        /// Backing value for referenceCounter; SaveFile sets it to 0 through the property before
        /// numbering the boxes.
        /// </summary>
        static int _referenceCounter = 0;
        /// <summary>
        /// Reading this property has a side effect: the getter increments the counter before
        /// returning it, so after setting it to 0 successive reads give 1, 2, 3 and so on. SaveFile
        /// relies on this to give each box a distinct number starting at 1, which leaves 0 free to
        /// mean "no parent" in GetParentKey and "no box" in GetAxisReferenceBox.
        /// </summary>
        static int referenceCounter {
            set { _referenceCounter = value; }
            get { _referenceCounter++; return _referenceCounter; }
        }

        /// <summary>
        /// When true, SaveIsDemoFile stores 1 in the demo block; on load the value goes to
        /// Global.IsDemoFile, not back into this field.
        /// </summary>
        public static bool SaveAsDemo = false;
        public static bool LessV6_2 = false;

        /// <summary>
        /// Holds the last text box extension block read by LoadTextboxExtentions until the next
        /// edit box block is loaded; LoadEditBox applies its background and reference number and
        /// then clears it, so an extension only reaches the edit box that directly follows it.
        /// LoadFile resets all six of these fields before reading.
        /// </summary>
        static TextBoxExtension textBoxExtension = null;
        static ChartBoxExtension chartBoxExtension = null;
        static ProgramBoxExtension programBoxExtension = null;
        static DBBoxExtension dbBoxExtension = null;
        static SliderBoxExtension sliderBoxExtension = null;
        static ImageBoxExtension imageBoxExtension = null;
        // ****** save and load ******  file menu
        public static void SaveFile(Stream fs) {
            // Resetting the counter makes the first box number 1 on every save, so the numbers
            // written do not depend on any earlier save.
            referenceCounter = 0;

            //give every box an unique reverence number
            // every box may referense another box
            for (Box b = Box.BoxList; b != null; b = b.next) {
                // Numbers follow Box.BoxList order and are kept on the boxes themselves; the save
                // methods write them as each box's referenceNumber and, through GetParentKey, as
                // the parent key of its children, and loaders match them back with
                // GetReferenceBox.
                b.referenceNumber = referenceCounter;
            }

            // save all WorkSheet math boxes firtst. 
            // showed wired errors if saved in other order
            for (Box b = Box.BoxList; b != null; b = b.next) {
                // The unit chain is written straight after the math box it belongs to, because
                // LoadFile attaches the first Unit block it meets to the math box read just before
                // it and chains any further ones behind that unit. Loading also resolves a math
                // box's parent as soon as the box is read, so a parent can only be found if it was
                // written earlier.
                if (b.boxType == BoxType.Math && (b as MathBox).IsWorkSheet) {
                    SaveMathBox((MathBox) b, fs);
                    if ((b as MathBox).PreferUnit != null)
                        SaveUnit((b as MathBox).PreferUnit, fs);
                }

            }
            // then save all math boxes that are not worksheets
            for (Box b = Box.BoxList; b != null; b = b.next) {
                // Non-worksheet math boxes follow, so by the time one of them is loaded the
                // worksheet math boxes it may sit in are already in Box.BoxList.
                if (b.boxType == BoxType.Math && !(b as MathBox).IsWorkSheet) {
                    // save matchbox data
                    SaveMathBox((MathBox) b, fs);
                    if ((b as MathBox).PreferUnit != null)
                        SaveUnit((b as MathBox).PreferUnit, fs);
                }
            }
            // LoadIsDemoFile takes its value from the header alone and reads no payload, so this
            // block needs no particular place among the box blocks.
            SaveIsDemoFile(fs);
            // save other, except charts
            for (Box b = Box.BoxList; b != null; b = b.next) {
                // Empty edit boxes and temporary table boxes produce no block and so are absent
                // after reloading; program, flow and class boxes are passed over by the continue
                // branches. An image box produces three blocks in a row: its extension, the PNG
                // picture and the ImageData block with its frame.
                if (b.boxType == BoxType.Edit) {
                    if (!(b as RedTextBox).IsEmpty) // Text not empty => save it	
                        SaveEditBox((RedTextBox) b, fs);
                } else
                if (b.boxType == BoxType.Program) {
                    continue;
                } else 
                if (b.boxType == BoxType.Flow) {
                    continue;
                } else
                if (b.boxType == BoxType.Class) {
                    continue;
                } else
                if (b.boxType == BoxType.DBTable) {
                    if (!(b as DBTableBox).IsTemp)
                        SaveDBTableBox((DBTableBox) b, fs);
                } else if (b.boxType == BoxType.Image) {
                    // The picture block must come before the ImageData block: LoadFile keeps the
                    // decoded picture in a local and hands it to LoadImageData when the ImageData
                    // block arrives.
                    SaveImageBox((ImageBox) b, fs);
                    SaveImageData((ImageBox) b, fs);
                }
            }
            // now save charts
            for (Box b = Box.BoxList; b != null; b = b.next) {
                if (b.boxType == BoxType.Chart) {
                        // With false the layout block gets the chart code; SavePlotBox reuses the
                        // same method with true for the plot code.
                        SaveChartBox((ChartBox) b, fs, false);
                }
            }
            // and save Plots
            for (Box b = Box.BoxList; b != null; b = b.next) {
                if (b.boxType == BoxType.Plot) {
                    // Each plot yields a chart extension block, a layout block and a second block
                    // holding only PlotNumber; for version keys of 67000 or more LoadPlotBox reads
                    // that second block itself.
                    SavePlotBox((PlotBox) b, fs);
                }
            }

            // Sliders come after the math boxes, so LoadSliderBox can resolve its reference box at
            // once with GetReferenceBox.
            for (Box b = Box.BoxList; b != null; b = b.next) {
                if (b.boxType == BoxType.Slider) {
                    SaveSliderBox((WpfSliderBox) b, fs);
                }
            }
            for (Box b = Box.BoxList; b != null; b = b.next) {
                // Microphone boxes resolve their parent as soon as they are read, so a parent can
                // only be found among the groups written before this loop.
                if (b.boxType == BoxType.Microphone) {
                    SaveMicrophoneBox((MicrophoneBox) b, fs);
                }
            }
            for (Box b = Box.BoxList; b != null; b = b.next) {
                // Label blocks carry no reference number of their own, so no stored key can point
                // at a label as parent or reference.
                if (b.boxType == BoxType.Label) {
                    SaveLabelBox((LabelBoxWpf) b, fs);
                }
            }
            // save local formats
            List<FormatNode> fl = FormatList.GetItemsList("Local");
            // Only formats in the group named Local go into the file, each as its own Format
            // block.
            foreach (FormatNode fn in fl) {
                SaveLocalFormat(fn, fs);
            }
            // The closing blocks hold document-wide state: the label color table, the page lock,
            // the units switch and the display settings with the worksheet's scroll position.
            SaveCustomLabelColors(Global.window, fs);
            SavePageLock(fs);
            SaveUnitsEnabled(fs);
            SaveSettings(fs);
        }

        // ****** save and load ******  file menu
        public static void LoadFile(Stream fs) {
            // LoadFile itself does not clear existing boxes; every loaded box is added to what is
            // already there. The busy flag, disabled text cursor, UndoX.CanStore of -1 and
            // disabled box activation stay in force for the whole read loop and are only put back
            // after SetReferenceBoxes and MathBox.RefreshAll have run.
            FileHeader fh = new FileHeader();
            BinaryReader br = new BinaryReader(fs);
            // Carries the picture from an Image block to the ImageData block that follows it.
            Image image = null;
            // prefMathBox is the math box whose PreferUnit the next Unit block fills; unitBack is
            // the last unit loaded, so further Unit blocks are appended as its next.
            MathBox prefMathBox = null;
            Unit unitBack = null;

            // Extension state from a previous load must not leak into this one, so every parked
            // extension is cleared first.
            textBoxExtension = null;
            chartBoxExtension = null;
            programBoxExtension = null;
            dbBoxExtension = null;
            sliderBoxExtension = null;
            imageBoxExtension = null;

            MainWindow.IsCalulatorBussy = true;
            MathBox.TextCursorEnabled = false;
            UndoX.CanStore = -1;

            // trigger coordinates recalculation
            MathFonts.FontSize = 5;
            MathFonts.FontSize = 12;
            Box.IsActivationDisabled = true;
            // read till end of file
            while (fs.Position < fs.Length) {
                // read boxheader
                fh.versionKey = br.ReadInt32();
                // A header is 16 bytes: the writer's version key, the BoxType code and the payload
                // length. Each case is meant to leave the stream at the start of the next header,
                // which is why unknown types are passed to ReadToNirwana.
                fh.bt = (BoxType) br.ReadInt32();
                fh.blockLength = br.ReadInt64();

                // do appropriatte action according to box type
                switch (fh.bt) {
                case BoxType.Math:
                    // current version
                    if (fh.versionKey >= 60000) {
                        // Worked example: a block with key 55000 goes to LoadMathBox with version6
                        // false, so its stored reference number becomes 0; key 50050 goes to
                        // LoadMathBox50000, and key 50001 to the dense layout of LoadMathBox5001.
                        prefMathBox = LoadMathBox(fs, fh.blockLength, true);
                    } else
                    // Versions between 50100 and 60000 are 5.1 equal
                    if (fh.versionKey >= 50101) {
                        prefMathBox = LoadMathBox(fs, fh.blockLength, false);
                    } else
                    // Versions prior 50100 are 5.0 equal
                    if (fh.versionKey >= 50002) {
                        prefMathBox = LoadMathBox50000(fs, fh.blockLength);
                    } else
                    if (fh.versionKey >= 50001) {
                        LoadMathBox5001(fs, fh.blockLength);
                    } else {
                        MainWindow.StatusText = "Incompatible file version";
                        Console.Beep();
                    }
                    break;
                case BoxType.Unit:
                    // The first Unit after a math box becomes its PreferUnit and clears
                    // prefMathBox; later Unit blocks before the next math box chain onto unitBack.
                    // Example: a box with units A then B gives PreferUnit A, then A.next = B, and
                    // unitBack ends on B.
                    if (prefMathBox != null) {
                        unitBack = LoadUnit(fs, fh.blockLength);
                        prefMathBox.PreferUnit = unitBack;
                        prefMathBox = null;
                    }
                    else
                    if (unitBack != null) {
                        unitBack.next = LoadUnit(fs, fh.blockLength);
                        unitBack = unitBack.next;
                    }
                    break;
                case BoxType.Chart:
                    // LoadChartBox clears the parked chart extension when it is done, so it is not
                    // carried to a later chart.
                    LoadChartBox(fs, fh, false);
                    break;
                case BoxType.Plot:
                    // LoadPlotBox reads the layout block and, for keys of 67000 or more, the
                    // PlotNumber block that follows it, so that second block does not come back
                    // through this switch.
                    LoadPlotBox(fs, fh);
                    break;
                case BoxType.Surface:
                    LoadSurfaceBox(fs, fh);
                    break;
                case BoxType.ChartExtension:
                    LoadChartboxExtentions(fs, fh);
                    break;
                case BoxType.Edit:
                    LoadEditBox(fs, fh);
                    break;
                case BoxType.EditExtension:
                    LoadTextboxExtentions(fs, fh);
                    break;
                case BoxType.Class:
                    break;

                case BoxType.Program:
                    break;
                case BoxType.Flow:
                    // SaveFile writes none; a flow box block is read past to keep the file in step.
                    ReadToNirwana(fs, fh);
                    break;
                case BoxType.ProgramExtension:
                    break;
                case BoxType.DBTable:
                    LoadDBTableBox(fs, fh);
                    break;
                case BoxType.DBExtension:
                    LoadDBBoxExtentions(fs, fh);
                    break;
                case BoxType.Slider:
                    LoadSliderBox(fs, fh);
                    break;
                case BoxType.SliderExtension:
                    LoadSliderBoxExtentions(fs, fh);
                    break;
                case BoxType.Microphone:
                    LoadMicrophoneBox(fs, fh);
                    break;
                case BoxType.Image:
                    // The picture is held until the ImageData block arrives; a second Image block
                    // before then replaces it.
                    image = LoadImageBox(fs, fh.blockLength);
                    break;
                case BoxType.ImageExtension:
                    LoadImageBoxExtentions(fs, fh);
                    break;
                case BoxType.ImageData:
                    LoadImageData(fs, fh, image);
                    break;
                case BoxType.Label:
                    // From key 60000 labels store position and angle as doubles and go through
                    // LoadLabelBox; keys from 5000 up to 59999 use the older int layout of
                    // LoadLabelBox5000.
                    if (fh.versionKey >= 60000) {
                        LoadLabelBox(fs, fh);
                    } else if (fh.versionKey >= 5000) {
                        LoadLabelBox5000(fs, fh);
                    }

                    break;
                case BoxType.CustomLabelColors:
                    // For this block the length field holds the number of color ints that follow,
                    // not a byte count.
                    LoadCustomLabelColors(fs, fh.blockLength);
                    break;
                case BoxType.PageLock:
                    // PageLock, UnitEnabled and DemoFile blocks keep their value in the length
                    // field and have no payload, so their loaders take that value and read nothing
                    // further from the stream.
                    LoadPageLock(fs, fh.blockLength);
                    break;
                case BoxType.UnitEnabled:
                    LoadUnitsEnabled(fs, fh.blockLength);
                    break;
                case BoxType.Format:
                    LoadLocalFormat(fs, fh.blockLength);
                    break;
                case BoxType.DemoFile:
                    LoadIsDemoFile(fs, fh.blockLength);
                    break;
                case BoxType.Settings:
                    LoadSettings(fs, fh.blockLength);
                    break;
                default:
                    ReadToNirwana(fs, fh);
                    break;
                }
            }

            // set reverence boxes
            SetReferenceBoxes();
            // Reparenting runs only after every block is read, since a box may name a parent that
            // appears later in the file; RefreshAll comes after it so it sees each box in its
            // final place.
            MathBox.RefreshAll();
            Box.IsActivationDisabled = false;
            MainWindow.IsCalulatorBussy = false;
            MathBox.TextCursorEnabled = true;
            UndoX.CanStore = 0;
        }
        /// <summary>
        /// Moves each box whose parentReferenceNumber is above 0 out of its current canvas and into
        /// the box with that reference number, then places it with InitGridPosition and anchors it.
        /// If no box carries the number, the box stays where it was added and is marked unanchored.
        /// Boxes whose loaders store parentReferenceNumber instead of reparenting at once, such as
        /// edit, table, chart, slider, image and newer label boxes, are the ones handled here. Each
        /// lookup walks Box.BoxList, so the pass grows with the square of the box count.
        /// </summary>
        static void SetReferenceBoxes() {
            for (Box b = Box.BoxList; b != null; b = b.next) {
                if (b.parentReferenceNumber > 0) {
                    Box parent = GetReferenceBox(b.parentReferenceNumber);
                    if (parent != null) {
                        (b.Parent as Canvas).Children.Remove(b);
                        parent.Children.Add(b);
                        b.InitGridPosition();
                        b.SetAnchor(true);
                    } else {
                        b.SetAnchor(false);
                    }
                }
            }
        }
        /// <summary>
        /// Skips a block by reading its whole payload into a throwaway buffer, which moves the
        /// stream on to the next header for types this loader does not handle.
        /// </summary>
        static void ReadToNirwana(Stream fs, FileHeader fh) {
            byte[] bb = new byte[fh.blockLength];
            fs.Read(bb, 0, (int) fh.blockLength);
        }

        /// <summary>
        /// Writes the label color table with type code 256; the length field is the number of
        /// entries, followed by each entry as written by BinaryWriter. Example: a table of 16
        /// entries gives a length field of 16 and 16 values after the header.
        /// </summary>
        static void SaveCustomLabelColors(MainWindow w, Stream fs) {
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 256);
            bw.Write((long) MainWindow.customLabelColors.Length);

            for (int i = 0; i < MainWindow.customLabelColors.Length; i++) {
                bw.Write(MainWindow.customLabelColors[i]);
            }
        }
        /// <summary>
        /// Reads len ints into the existing customLabelColors array in order, so len must not
        /// exceed the array's length; entries past len keep their current values.
        /// </summary>
        static void LoadCustomLabelColors(Stream fs, long len) {
            BinaryReader br = new BinaryReader(fs);
            MainWindow w = Global.window;
            for (int i = 0; i < len; i++) {
                MainWindow.customLabelColors[i] = br.ReadInt32();
            }
        }

        //saveC Edit box data
        static void SaveEditBox(RedTextBox eb, Stream fs) {
            // The text extension block is written before the edit box block because LoadEditBox
            // picks up the parked extension when its own block is read. The payload is four ints
            // of position and size, the parent key, and then the document as XAML running to the
            // end of the block; the position is absolute on the worksheet and frame-relative
            // inside another box.
            TextBoxExtension(eb, fs);

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            // if edit on worksheet save absolute position
            if (eb.Parent == Box.Worksheet) {
                bw.Write((int) eb.absolutX);
                bw.Write((int) eb.absolutY);
            } else {
                // if edit is inside of a fixed box save frame position
                bw.Write((int) eb.FrameLeft);
                bw.Write((int) eb.FrameTop);
            }
            bw.Write((int) eb.FrameWidth);
            bw.Write((int) eb.FrameHeight);
            bw.Write(GetParentKey(eb));

            // The XAML goes into the same MemoryStream after the fixed fields, so its length is
            // whatever remains of the block; LoadEditBox relies on that and copies everything
            // after the fixed fields as the document.
            System.Windows.Markup.XamlWriter.Save(eb.edit.Document, ms);
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 1); // EditBox
            bw.Write(ms.Length);
            // ms was rewound above, so CopyTo writes the whole payload directly after the header.
            ms.CopyTo(fs, (int) ms.Length);
        }
        //saveC Edit box data
        static void TextBoxExtension(RedTextBox eb, Stream fs) {
            // Writes the extension block: a leading true, the background as four ARGB bytes and
            // the box's reference number. It requires the edit's background to be a
            // SolidColorBrush. LoadTextboxExtentions treats every part after the first byte as
            // optional and detects it by the bytes left in the block.
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(true); // isBackground valid
            Color col = (eb.edit.Background as SolidColorBrush).Color;
            bw.Write(col.A); // BoxBackground ARGB
            bw.Write(col.R);
            bw.Write(col.G);
            bw.Write(col.B);
            bw.Write(eb.referenceNumber);
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 20); // Edit extension
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        // Returns the Key of the parent box
        static int GetParentKey(Box b) {
            // Returns the reference number of the enclosing box, or 0 when the parent is not a Box
            // or there is none; loaders treat only values above 0 as a parent link.
            if (b.Parent is Box) {
                return (b.Parent as Box).referenceNumber;
            }
            return 0;
        }
        /// <summary>
        /// Creates and adds the edit box before parsing, reads frame and size, then the parent key
        /// for keys from 50100 on; the parent is only recorded here and resolved later by
        /// SetReferenceBoxes. The rest of the block is the document: keys below 50800 parse it as
        /// RTF into a fresh FlowDocument, later ones as XAML, but only when IsPlainDocumentXaml
        /// accepts it.
        /// </summary>
        static void LoadEditBox(Stream fs, FileHeader fh) {
            BinaryReader br = new BinaryReader(fs);
            byte[] bb = new byte[fh.blockLength];
            fs.Read(bb, 0, (int) fh.blockLength);
            MemoryStream ms = new MemoryStream(bb);
            RedTextBox eb = new RedTextBox(0, 0);
            eb.AddBox();
            br = new BinaryReader(ms);
            eb.FrameLeft = br.ReadInt32();
            eb.FrameTop = br.ReadInt32();
            eb.FrameWidth = br.ReadInt32();
            eb.FrameHeight = br.ReadInt32();
            if (fh.versionKey >= 50100) {
                eb.parentReferenceNumber = br.ReadInt32();
            }
            MemoryStream txt = new MemoryStream();
            // Copies from bb rather than ms, starting at the reader's current offset; ms wraps bb,
            // so these are the same bytes. Example: a block with key 50100 or later has 20 bytes
            // of fixed fields, so a 500-byte block leaves 480 bytes of document.
            txt.Write(bb, (int) ms.Position, (int) (ms.Length - ms.Position));
            txt.Position = 0;

            // check for version 4.5.x
            if (fh.versionKey < 50800)
            {
                eb.edit.Document = new FlowDocument();
                TextRange tr = new TextRange(eb.edit.Document.ContentStart, eb.edit.Document.ContentEnd);
                tr.Load(txt, DataFormats.Rtf);
            }
            else
            {
                // XamlReader.Load starts at the beginning of txt because IsPlainDocumentXaml puts
                // the position back; a rejected document becomes an empty FlowDocument instead of
                // raising an error.
                eb.edit.Document = IsPlainDocumentXaml(txt) ? XamlReader.Load(txt) as FlowDocument : new FlowDocument();
            }

            // Applies the extension parked by the block just before this one and clears it
            // afterwards so it cannot reach a later edit box; a box with no preceding extension
            // keeps the background and reference number its constructor gave it.
            if (textBoxExtension != null) {
                if (textBoxExtension.IsBackgroundValid) {
                    eb.edit.Background = new SolidColorBrush(textBoxExtension.BoxBackground);
                }
                eb.referenceNumber = textBoxExtension.referenceNumber;
            }

            eb.Refresh();
            eb.Visibility = Visibility.Visible;
            textBoxExtension = null;
        }
        /// <summary>
        /// Element names IsPlainDocumentXaml accepts, compared against the part before any dot, so
        /// property elements such as Table.Columns pass when their owner is listed. Any element not
        /// in this set, or outside the presentation namespace, rejects the whole document.
        /// </summary>
        static readonly HashSet<string> AllowedXamlElements = new HashSet<string> {
            "FlowDocument", "Section", "Paragraph", "Run", "Span", "Bold", "Italic", "Underline", "LineBreak",
            "Hyperlink", "List", "ListItem", "Table", "TableColumn", "TableRowGroup", "TableRow", "TableCell",
            "Figure", "Floater", "BlockUIContainer", "InlineUIContainer", "Image", "BitmapImage",
            "SolidColorBrush", "TextDecoration", "TextDecorationCollection"
        };
        // Checks that the stored text box markup only contains plain document elements
        private static bool IsPlainDocumentXaml(Stream s) {
            // Walks the markup with an XmlReader that prohibits DTDs and has no resolver, and
            // returns false at the first element or attribute outside the rules; unparseable XML
            // also returns false. An element passes when it is in the WPF presentation namespace,
            // its name has at most one dot and the part before the dot is in AllowedXamlElements.
            // The finally block restores the stream position on every path, so the caller can
            // parse the same bytes again from the start.
            long start = s.Position;
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
            try {
                using (System.Xml.XmlReader xr = System.Xml.XmlReader.Create(s, settings)) {
                    while (xr.Read()) {
                        if (xr.NodeType != System.Xml.XmlNodeType.Element)
                            continue;
                        string[] parts = xr.LocalName.Split('.');
                        if (xr.NamespaceURI != "http://schemas.microsoft.com/winfx/2006/xaml/presentation" || parts.Length > 2 || !AllowedXamlElements.Contains(parts[0]))
                            return false;
                        // Attributes in any namespace other than xmlns declarations and the xml:
                        // namespace are refused, which excludes prefixed attributes such as
                        // x:Name.
                        while (xr.MoveToNextAttribute()) {
                            string ns = xr.NamespaceURI;
                            if (ns.Length > 0 && ns != "http://www.w3.org/2000/xmlns/" && ns != "http://www.w3.org/XML/1998/namespace")
                                return false;
                            // Values starting with a brace are markup extensions; only the {}
                            // escape and {x:Null} get through, and leading spaces are trimmed
                            // first. Example: Foreground="{x:Null}" and Text="{}{literal}" pass,
                            // while Foreground=" {StaticResource Ink}" fails.
                            string v = xr.Value.TrimStart();
                            if (v.StartsWith("{") && !v.StartsWith("{}") && v != "{x:Null}")
                                return false;
                        }
                        // MoveToElement returns from the attributes to the element so the next
                        // Read continues with the following node.
                        xr.MoveToElement();
                    }
                }
            } catch (System.Xml.XmlException) {
                return false;
            } finally {
                s.Position = start;
            }
            return true;
        }
        /// <summary>
        /// Parks a new extension for the next edit box. The first boolean goes into
        /// IsToolboxVisible; the four color bytes and the reference number are read only while the
        /// block still has bytes, so a one-byte extension leaves IsBackgroundValid false. Example:
        /// the 9-byte block written by TextBoxExtension gives the flag, the ARGB color and the
        /// reference number.
        /// </summary>
        static void LoadTextboxExtentions(System.IO.Stream fs, FileHeader fh) {
            textBoxExtension = new TextBoxExtension();

            byte[] bb = new byte[fh.blockLength];
            BinaryReader br = new BinaryReader(fs);
            fs.Read(bb, 0, (int) fh.blockLength);
            MemoryStream ms = new MemoryStream(bb);
            br = new BinaryReader(ms);
            textBoxExtension.IsToolboxVisible = br.ReadBoolean();

            if (ms.Position < ms.Length) {
                byte A = br.ReadByte();
                byte R = br.ReadByte();
                byte G = br.ReadByte();
                byte B = br.ReadByte();
                textBoxExtension.BoxBackground = Color.FromArgb(A, R, G, B);
                textBoxExtension.IsBackgroundValid = true;
            }
            if (ms.Position < ms.Length) {
                textBoxExtension.referenceNumber = br.ReadInt32();
            }
        }
        /// <summary>
        /// Replaces the whole content of tb with the RTF text: the string is written through a
        /// StreamWriter into a MemoryStream, rewound and loaded with DataFormats.Rtf over a range
        /// spanning the document. The Flush before Seek matters because StreamWriter buffers, so
        /// without it the range would load an empty or partial stream. Any exception from the load
        /// is rethrown unchanged.
        /// </summary>
        public static void SetRTF(MathTextBox tb, string rtf) {
            TextRange rtfMessage = new TextRange(tb.Document.ContentStart, tb.Document.ContentEnd);
            try {
                using (MemoryStream ms = new MemoryStream()) {
                    using (StreamWriter sw = new StreamWriter(ms)) {
                        sw.Write(rtf);
                        sw.Flush();
                        ms.Seek(0, System.IO.SeekOrigin.Begin);
                        rtfMessage.Load(ms, DataFormats.Rtf);
                    }
                }
            } catch (Exception) {
                throw;
            }
        }
        /// <summary>
        /// Writes the table extension block, then the table block: position, size, file name, path,
        /// parent key and reference number. The table contents are not stored; LoadDataTable reads
        /// them again from pathName when auto-loading is on.
        /// </summary>
        static void SaveDBTableBox(DBTableBox db, Stream fs) {
            SaveDBBoxExtension(db, fs);
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            if (db.Parent == Box.Worksheet) {
                bw.Write((int) db.absolutX);
                bw.Write((int) db.absolutY);
            } else {
                bw.Write((int) db.FrameLeft);
                bw.Write((int) db.FrameTop);
            }

            bw.Write((int) db.FrameWidth);
            bw.Write((int) db.FrameHeight);
            bw.Write(db.fileName);
            bw.Write(db.pathName);
            bw.Write(GetParentKey(db));
            bw.Write(db.referenceNumber);
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 9); // DBTable
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        static void SaveDBBoxExtension(DBTableBox db, Stream fs) {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(true); // IsToolboxVisible
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 24); // DBTextbox extension
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        /// <summary>
        /// The box is created through Excel.NewExcelBox and added before its fields are read. The
        /// parent key is kept for SetReferenceBoxes, and the reference number is read only if bytes
        /// remain, so a shorter block leaves the box with whatever number it already had.
        /// </summary>
        static void LoadDBTableBox(Stream fs, FileHeader fh) {
            BinaryReader br = new BinaryReader(fs);
            byte[] bb = new byte[fh.blockLength];
            fs.Read(bb, 0, (int) fh.blockLength);

            MemoryStream ms = new MemoryStream(bb);
            DBTableBox eb = Excel.NewExcelBox();
            eb.AddBox();
            br = new BinaryReader(ms);
            eb.FrameLeft = br.ReadInt32();
            eb.FrameTop = br.ReadInt32();
            eb.FrameWidth = br.ReadInt32();
            eb.FrameHeight = br.ReadInt32();
            eb.fileName = br.ReadString();
            eb.pathName = br.ReadString();
            if (fh.versionKey >= 50100) {
                eb.parentReferenceNumber = br.ReadInt32();
            }
            if (ms.Position < ms.Length) {
                eb.referenceNumber = br.ReadInt32();
            }
            LoadDataTable(eb);
            eb.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Reads the spreadsheet only when Mode.DbAutoloadEnabled is Automatic; Ask and every other
        /// setting return with the box left without data. A missing file leaves the box without
        /// data and puts the path in the status text.
        /// </summary>
        static void LoadDataTable(DBTableBox eb) {
            switch (Mode.DbAutoloadEnabled) {
            case DBAutoLoad.Ask:
                return;
            case DBAutoLoad.Automatic:
                break;
            default:
                return;
            }

            if (File.Exists(eb.pathName)) {
                eb.LoadExcel(eb.pathName);
            } else {
                MainWindow.StatusText = "Can not load: " + eb.pathName;
            }
        }
        /// <summary>
        /// The whole block is copied into bb first, so the stream moves past it even though only
        /// its first byte is used.
        /// </summary>
        static void LoadDBBoxExtentions(Stream fs, FileHeader fh) {
            dbBoxExtension = new DBBoxExtension();
            byte[] bb = new byte[fh.blockLength];
            BinaryReader br = new BinaryReader(fs);
            fs.Read(bb, 0, (int) fh.blockLength);
            MemoryStream ms = new MemoryStream(bb);
            br = new BinaryReader(ms);
            dbBoxExtension.IsToolboxVisible = br.ReadBoolean();
        }


        /// <summary>
        /// Probably to be replaced by GetMathBox
        /// </summary>
        public static void SaveMathBox(MathBox mb, Stream fs)
        {
            // prepare the binary stream
            MemoryStream ms = new MemoryStream();
            // The payload is built by SaveMathData into a MemoryStream so its length is known
            // before the header; SaveMathData leaves that stream rewound, which the CopyTo below
            // depends on.
            SaveMathData(mb, ms);

            // prepare box header
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write((int)URTools.version);
            bw.Write((int)0); // Math type
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int)ms.Length);
        }

        /// <summary>
        /// copy all math data to stream m
        /// </summary>
        public static void SaveMathData(MathBox mb, Stream ms)
        {
            // Layout: grid size, cursor, frame position, then the non-empty cells as sparse
            // records, a -1,-1 end marker and the box settings; LoadMathData checks the bytes left
            // before each field from the worksheet flag on. The cursor (actCol, actRow) is written
            // both at the start and at the end. The stream is rewound at the end so callers copy
            // it from the beginning.
            BinaryWriter bw = new BinaryWriter(ms);
            TextGrid tg = mb.textGrid;

            bw.Write(tg.colCount);
            bw.Write(tg.rowCount);
            bw.Write(tg.actCol);
            bw.Write(tg.actRow);
            bw.Write((int)mb.FrameLeft);
            bw.Write((int)mb.FrameTop);

            try
            {
                for (int n = 0; n < tg.colCount; n++)
                {
                    for (int m = 0; m < tg.rowCount; m++)
                    {
                        // A cell is written only if its text or root data is non-zero and it lacks
                        // the Hal flag; each record is n, m, the character and nine ints. Example:
                        // a 10 by 4 grid with two filled cells gives two records and then the end
                        // marker, instead of 40 records.
                        if ((tg.textCell[n, m].long64 != 0 || tg.rootInfo[n, m].long64 != 0) && (tg.textCell[n, m].flags & CharFlagSet.Hal) == 0)
                        {
                            bw.Write(n);
                            bw.Write(m);
                            bw.Write(tg.textCell[n, m].baseChar);
                            bw.Write((int)tg.textCell[n, m].flags);

                            bw.Write((int)tg.rootInfo[n, m].level);
                            bw.Write((int)tg.rootInfo[n, m].roTop);
                            bw.Write((int)tg.rootInfo[n, m].roBottom);
                            bw.Write((int)tg.rootInfo[n, m].rootBase);
                            bw.Write((int)tg.rootInfo[n, m].calcFlags);
                            bw.Write((int)tg.rootInfo[n, m].drawFlags);
                            bw.Write((int)tg.rootInfo[n, m].reserveFlags);
                            bw.Write((int)tg.rootInfo[n, m].extendFlags);
                        }
                    }
                }
            }
            catch (Exception x)
            {
                // An exception stops the cell dump, but the end marker and settings are still
                // written, so the block stays readable and holds the cells written before the
                // failure.
                MainWindow.StatusText = "Unexpected Error 3044: " + x.Message;
            }
            // The -1 pair ends the cell records; LoadMathData and LoadMathBox50101 stop at the
            // first negative column.
            bw.Write((int)-1);
            bw.Write((int)-1);

            bw.Write((int)mb.aPrefix);
            bw.Write((int)mb.ePrefix);
            bw.Write((int)mb.displayMode);
            bw.Write(mb.FixDigits);
            bw.Write(mb.FloatDigits);
            bw.Write((int)mb.TriMode);
            // The font name is the shared MathFonts.AnsiFontName, not a per-box value, and loading
            // sets it back globally.
            bw.Write(MathFonts.AnsiFontName);
            bw.Write((double)mb.FontSize);

            bw.Write(mb.TableAxisVisible);
            bw.Write(mb.FormatText);
            bw.Write((int)mb.displaySubMode);
            bw.Write(mb.referenceNumber);
            // IsWorkSheet comes just before the parent key; LoadMathData reads it into dummy and
            // drops it, while LoadMathBox50000 and LoadMathBox50101 act on it.
            bw.Write(mb.IsWorkSheet);
            bw.Write(GetParentKey(mb));
            bw.Write(mb.textGrid.MathBoxColPosition);
            bw.Write(mb.textGrid.MathBoxRowPosition);
            bw.Write(mb.UndoId);
            bw.Write((int)mb.ListOrientation);
            bw.Write(mb.textGrid.actCol);
            bw.Write(mb.textGrid.actRow);

            ms.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Load all math data to a separate math box
        /// </summary>
        public static MathBox LoadMathBox(Stream fs, long len, bool version6)
        {
            // read box type and length from file
            BinaryReader br = new System.IO.BinaryReader(fs);
            // allocate read buffer of the size len
            byte[] bb = new byte[len];

            // load all data into buffer
            fs.Read(bb, 0, (int)len);

            // convert data in a memory stream
            MemoryStream ms = new System.IO.MemoryStream(bb);

            // create a new math box and insert it into the worksheet
            MathBox mb = new MathBox(0, 0);
            // Reads the whole block into memory and hands it to LoadMathData, so parsing works on
            // its own copy and the file stream is already past the block. The box is created and
            // added first, and newBox true lets LoadMathData set the box font and put the box on
            // the worksheet when it has no parent key.
            mb.AddBox();

            // load figures in math box
            return LoadMathData(ms, version6, mb, true);
        }

        /// <summary>
        /// Load all data from stream to mathbox
        /// </summary>
        public static MathBox LoadMathData(Stream ms, bool version6, MathBox mb, bool newBox)
        {
            // Reads the layout written by SaveMathData into mb. The grid is re-created with Init
            // at the stored size before any cell is filled, and the cursor from the block's start
            // is applied after Init and SetSize. The stored frame position (left, top) is read but
            // not applied; the box is placed from MathBoxColPosition and MathBoxRowPosition when
            // those are present. Any exception ends parsing with a bilingual error message, and
            // the partly filled box is still returned.
            BinaryReader br = new System.IO.BinaryReader(ms);

            try {
                mb.textGrid.colCount = br.ReadInt32();
                mb.textGrid.rowCount = br.ReadInt32();
                int actCol = br.ReadInt32();
                int actRow = br.ReadInt32();
                int left = br.ReadInt32();
                int top = br.ReadInt32();

                mb.textGrid.Init(mb.textGrid.colCount, mb.textGrid.rowCount);
                mb.SetSize();
                mb.textGrid.actCol = actCol;
                mb.textGrid.actRow = actRow;

                // Sparse cell records follow until a negative column; the row is read together
                // with the column each time, so the end marker is a pair.
                int n = br.ReadInt32();
                int m = br.ReadInt32();
                while (n >= 0)
                {
                    mb.textGrid.textCell[n, m].baseChar = br.ReadChar();
                    mb.textGrid.textCell[n, m].flags = (CharFlagSet)br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].level = (DrawRootBits)br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].roTop = (byte)br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].roBottom = (byte)br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].rootBase = (byte)br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].calcFlags = (CalcRootFlagSet)br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].drawFlags = (DrawRootFlagSet)br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].reserveFlags = (ExtendFlagSet)br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].extendFlags = (ExtendFlagSet)br.ReadInt32();
                    n = br.ReadInt32();
                    m = br.ReadInt32();
                }

                mb.aPrefix = (Prefix)br.ReadInt32();
                mb.ePrefix = (Prefix)br.ReadInt32();
                mb.displayMode = (DisplayMode)br.ReadInt32();

                mb.FixDigits = br.ReadInt32();
                mb.FloatDigits = br.ReadInt32();
                mb.TriMode = (EvbeTra.TriMode)br.ReadInt32();
                MathFonts.AnsiFontName = br.ReadString();
                mb.FontSize = (float)br.ReadDouble();
                // The box's font size also becomes the shared MathFonts size, so the last math box
                // loaded sets the global font size.
                MathFonts.FontSize = mb.FontSize;
                mb.TableAxisVisible = br.ReadBoolean();
                mb.FormatText = br.ReadString();
                mb.displaySubMode = (DisplaySubMode)br.ReadInt32();

                mb.referenceNumber = br.ReadInt32();
                // Blocks below version 6 get reference number 0; GetAxisReferenceBox and the
                // parent checks ignore 0, so such a box cannot be found through a stored number.
                if (!version6)
                    mb.referenceNumber = 0;

                if (newBox)
                {
                    mb.MbFont = new Font(MathFonts.AnsiFontName, mb.FontSize);
                    Global.window.SetMathFontSize(mb.FontSize);
                }

                // Optional tail: the first value is the worksheet flag, read and dropped, then the
                // parent key. A key above 0 moves the box at once into that box if it is already
                // loaded, otherwise the box stays where AddBox put it; a key of 0 adds a new box
                // to the worksheet's children. A block that ends right after the flag puts the box
                // on the worksheet regardless of newBox.
                if (ms.Length > ms.Position)
                {
                    bool dummy = br.ReadBoolean();
                    if (ms.Length > ms.Position)
                    {
                        int parent = br.ReadInt32();

                        if (parent > 0)
                        {
                            Box b = GetReferenceBox(parent);

                            if (b != null)
                            {
                                if (mb.Parent != null)
                                    (mb.Parent as Box).Children.Remove(mb);
                                b.Children.Add(mb);
                                mb.InitGridPosition();
                            }
                        }
                        else
                        {
                            if (newBox)
                            {
                                Box.Worksheet.Children.Add(mb);
                            }
                        }
                    }
                    else
                    {
                        Box.Worksheet.Children.Add(mb);
                    }
                }
                // Each remaining field is read only while bytes remain, so shorter blocks load
                // with the box's current values for the fields they lack.
                if (ms.Length > ms.Position)
                {
                    mb.textGrid.MathBoxColPosition = br.ReadInt32();
                    mb.textGrid.MathBoxRowPosition = br.ReadInt32();
                    mb.SetBoxPosition(mb.textGrid.MathBoxColPosition, mb.textGrid.MathBoxRowPosition);
                }

                if (ms.Length > ms.Position)
                {
                    mb.UndoId = br.ReadInt32();
                }
                if (ms.Length > ms.Position)
                {
                    mb.ListOrientation = (Orientation)br.ReadInt32();
                }
                // The cursor stored a second time at the end overrides the value taken from the
                // block's start when present.
                if (ms.Length > ms.Position)
                {
                    mb.textGrid.actCol = br.ReadInt32();
                    mb.textGrid.actRow = br.ReadInt32();
                }

                // The box and its canvas are enabled and made focusable before Focus is called on
                // the box.
                mb.IsEnabled = true;
                mb.Focusable = true;
                mb.canvas.IsEnabled = true;
                mb.canvas.Focusable = true;
                mb.Focus();

            } catch (Exception) {
                RealTools.ArgError("Beim Laden von Daten ist ein unerwarteter Fehler aufgetreten", "An unexpected error occurred while loading data");
            }
            return mb;
        }


        // ****** save and load ******  file menu
        // old 5.0.01.75
        // copy all math data to stream m
        static void LoadMathBox5001(Stream fs, long len) {
            // read box type and length from file
            BinaryReader br = new System.IO.BinaryReader(fs);

            // allocate read buffer of the size len
            byte[] bb = new byte[len];

            // load all data into buffer
            fs.Read(bb, 0, (int) len);

            // convert data in a memory stream
            MemoryStream ms = new System.IO.MemoryStream(bb);

            // create a new math box and insert it into the worksheet
            MathBox mb = new MathBox(0, 0);
            // Layout used for key 50001: size, cursor, frame position and display settings come
            // before the grid, and the grid is dense, one record of a character and nine ints for
            // every cell in column-major order. Example: 3 columns by 2 rows give six records,
            // visiting (0,0), (0,1), (1,0) and so on. Digits, font name and size are held in
            // locals and applied after the grid; the method returns nothing, so LoadFile's
            // prefMathBox is not set from it.
            mb.AddBox();

            // load figures in math box
            br = new BinaryReader(ms);
            mb.textGrid.colCount = br.ReadInt32();
            mb.textGrid.rowCount = br.ReadInt32();
            mb.textGrid.actCol = br.ReadInt32();
            mb.textGrid.actRow = br.ReadInt32();

            mb.FrameLeft = br.ReadInt32();
            mb.FrameTop = br.ReadInt32();
            mb.aPrefix = (Prefix) br.ReadInt32();
            mb.ePrefix = (Prefix) br.ReadInt32();
            mb.displayMode = (DisplayMode) br.ReadInt32();

            int fix = br.ReadInt32();
            int flt = br.ReadInt32();
            mb.TriMode = (TriMode) br.ReadInt32();
            string ansi = br.ReadString();
            float fontSize = (float) br.ReadDouble();

            mb.textGrid.Init(mb.textGrid.colCount, mb.textGrid.rowCount);
            mb.SetSize();

            for (int n = 0; n < mb.textGrid.colCount; n++) {
                for (int m = 0; m < mb.textGrid.rowCount; m++) {
                    mb.textGrid.textCell[n, m].baseChar = br.ReadChar();
                    mb.textGrid.textCell[n, m].flags = (CharFlagSet) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].level = (DrawRootBits) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].roTop = (byte) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].roBottom = (byte) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].rootBase = (byte) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].calcFlags = (CalcRootFlagSet) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].drawFlags = (DrawRootFlagSet) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].reserveFlags = (ExtendFlagSet) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].extendFlags = (ExtendFlagSet) br.ReadInt32();
                }
            }
            mb.TableAxisVisible = br.ReadBoolean();
            if (ms.Length > ms.Position)
                mb.FormatText = br.ReadString();
            mb.FixDigits = fix;
            mb.FloatDigits = flt;
            MathFonts.AnsiFontName = ansi;
            mb.FontSize = fontSize;

            mb.Refresh();
        }


        // ****** save and load ******  file menu
        // old 5.0.02.00
        // copy all math data to stream m
        static MathBox LoadMathBox50000(Stream fs, long len) {
            // read box type and length from file
            BinaryReader br = new System.IO.BinaryReader(fs);

            // allocate read buffer of the size len
            byte[] bb = new byte[len];

            // load all data into buffer
            fs.Read(bb, 0, (int) len);

            // convert data in a memory stream
            MemoryStream ms = new System.IO.MemoryStream(bb);

            // create a new math box and insert it into the worksheet
            MathBox mb = new MathBox(0, 0);
            // Dense grid as in LoadMathBox5001, but with the frame position before the grid and
            // the display settings after it. Box.ActualBox points at the new box while its font is
            // created and the window font size set, and is reset to null afterwards. Trailing
            // fields are optional; a true worksheet flag makes this box Box.Worksheet, the
            // container later loaders pass to new charts, images and labels.
            mb.AddBox();

            // load figures in math box
            br = new BinaryReader(ms);
            mb.textGrid.colCount = br.ReadInt32();
            mb.textGrid.rowCount = br.ReadInt32();
            mb.textGrid.actCol = br.ReadInt32();
            mb.textGrid.actRow = br.ReadInt32();

            mb.FrameLeft = br.ReadInt32();
            mb.FrameTop = br.ReadInt32();

            mb.textGrid.Init(mb.textGrid.colCount, mb.textGrid.rowCount);
            mb.SetSize();

            for (int n = 0; n < mb.textGrid.colCount; n++) {
                for (int m = 0; m < mb.textGrid.rowCount; m++) {
                    mb.textGrid.textCell[n, m].baseChar = br.ReadChar();
                    mb.textGrid.textCell[n, m].flags = (CharFlagSet) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].level = (DrawRootBits) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].roTop = (byte) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].roBottom = (byte) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].rootBase = (byte) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].calcFlags = (CalcRootFlagSet) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].drawFlags = (DrawRootFlagSet) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].reserveFlags = (ExtendFlagSet) br.ReadInt32();
                    mb.textGrid.rootInfo[n, m].extendFlags = (ExtendFlagSet) br.ReadInt32();
                }
            }
            mb.aPrefix = (Prefix) br.ReadInt32();
            mb.ePrefix = (Prefix) br.ReadInt32();
            mb.displayMode = (DisplayMode) br.ReadInt32();
            mb.FixDigits = br.ReadInt32();
            mb.FloatDigits = br.ReadInt32();
            mb.TriMode = (TriMode) br.ReadInt32();
            MathFonts.AnsiFontName = br.ReadString();
            mb.FontSize = (float) br.ReadDouble();


            Box.ActualBox = mb;
            mb.MbFont = new Font(MathFonts.AnsiFontName, mb.FontSize);
            Global.window.SetMathFontSize(mb.FontSize);

            mb.TableAxisVisible = br.ReadBoolean();
            if (ms.Length > ms.Position)
                mb.FormatText = br.ReadString();
            if (ms.Length > ms.Position)
                mb.displaySubMode = (DisplaySubMode) br.ReadInt32();
            if (ms.Length > ms.Position)
                mb.referenceNumber = br.ReadInt32();
            if (ms.Length > ms.Position) {
                mb.IsWorkSheet = br.ReadBoolean();
                if (mb.IsWorkSheet) {
                    Box.Worksheet = mb;
                }
            }
            Box.ActualBox = null;
            mb.Refresh();
            return mb;
        }
        //old 5.0.01.01
        // copy all math data to stream m
        static MathBox LoadMathBox50101(Stream fs, long len) {
            // read box type and length from file
            BinaryReader br = new System.IO.BinaryReader(fs);

            // allocate read buffer of the size len
            byte[] bb = new byte[len];

            // load all data into buffer
            fs.Read(bb, 0, (int) len);

            // convert data in a memory stream
            MemoryStream ms = new System.IO.MemoryStream(bb);

            // create a new math box and insert it into the worksheet
            MathBox mb = new MathBox(0, 0);
            // Sparse cell records with the -1 end marker as written by SaveMathData, followed by
            // the settings and optional tail fields. Box.Worksheet is set to this box before the
            // worksheet flag is read. A non-worksheet box with a parent key above 0 is moved into
            // that box at once if it is already loaded.
            mb.AddBox();

            // load figures in math box
            br = new BinaryReader(ms);
            mb.textGrid.colCount = br.ReadInt32();
            mb.textGrid.rowCount = br.ReadInt32();
            mb.textGrid.actCol = br.ReadInt32();
            mb.textGrid.actRow = br.ReadInt32();

            mb.FrameLeft = br.ReadInt32();
            mb.FrameTop = br.ReadInt32();

            mb.textGrid.Init(mb.textGrid.colCount, mb.textGrid.rowCount);
            mb.SetSize();

            int n = br.ReadInt32();
            int m = br.ReadInt32();
            while (n >= 0)
            {
                mb.textGrid.textCell[n, m].baseChar = br.ReadChar();
                mb.textGrid.textCell[n, m].flags = (CharFlagSet)br.ReadInt32();
                mb.textGrid.rootInfo[n, m].level = (DrawRootBits)br.ReadInt32();
                mb.textGrid.rootInfo[n, m].roTop = (byte)br.ReadInt32();
                mb.textGrid.rootInfo[n, m].roBottom = (byte)br.ReadInt32();
                mb.textGrid.rootInfo[n, m].rootBase = (byte)br.ReadInt32();
                mb.textGrid.rootInfo[n, m].calcFlags = (CalcRootFlagSet)br.ReadInt32();
                mb.textGrid.rootInfo[n, m].drawFlags = (DrawRootFlagSet)br.ReadInt32();
                mb.textGrid.rootInfo[n, m].reserveFlags = (ExtendFlagSet)br.ReadInt32();
                mb.textGrid.rootInfo[n, m].extendFlags = (ExtendFlagSet)br.ReadInt32();
                n = br.ReadInt32();
                m = br.ReadInt32();
            }
            mb.aPrefix = (Prefix)br.ReadInt32();
            mb.ePrefix = (Prefix)br.ReadInt32();
            mb.displayMode = (DisplayMode)br.ReadInt32();
            mb.FixDigits = br.ReadInt32();
            mb.FloatDigits = br.ReadInt32();
            mb.TriMode = (TriMode)br.ReadInt32();
            MathFonts.AnsiFontName = br.ReadString();
            mb.FontSize = (float)br.ReadDouble();

            mb.TableAxisVisible = br.ReadBoolean();
            if (ms.Length > ms.Position)
                mb.FormatText = br.ReadString();
            if (ms.Length > ms.Position)
                mb.displaySubMode = (DisplaySubMode) br.ReadInt32();
            if (ms.Length > ms.Position)
                mb.referenceNumber = br.ReadInt32();
            Box.Worksheet = mb;

            mb.MbFont = new Font(MathFonts.AnsiFontName, mb.FontSize);
            Global.window.SetMathFontSize(mb.FontSize);

            if (ms.Length > ms.Position) {
                mb.IsWorkSheet = br.ReadBoolean();
                if (mb.IsWorkSheet) {
                    Box.Worksheet = mb;
                    Box.Worksheet.Children.Add(mb);
                } else {
                    if (ms.Length > ms.Position) {
                        int parent = br.ReadInt32();

                        if (parent > 0) {
                            Box b = GetReferenceBox(parent);

                            if (b != null) {
                                if (mb.Parent != null)
                                    (mb.Parent as Box).Children.Remove(mb);
                                b.Children.Add(mb);
                                mb.InitGridPosition();
                            }
                        }
                    }
                }
            }
            return mb;
        }

        /// <summary>
        /// Writes one Unit block per unit and recurses through next, so a chain of three units
        /// gives three consecutive blocks that LoadFile links up again through unitBack. Name and
        /// symbol are written as BinaryWriter's length-prefixed strings.
        /// </summary>
        static void SaveUnit(Unit u, Stream fs) {
            MemoryStream un = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(un);
            bw.Write((int) u.group); // Unit
            bw.Write((int) u.type);
            bw.Write((int) u.baseValue);
            bw.Write(u.exponent);
            bw.Write(u.expoRange);
            bw.Write((int) u.operatorId);
            bw.Write(u.name);
            bw.Write(u.symbol);

            un.Seek(0, SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 16); // Unit
            bw.Write(un.Length);

            un.CopyTo(fs, (int) un.Length);
            if (u.next != null) {
                SaveUnit(u.next, fs);
            }
        }

        /// <summary>
        /// Reads group and type first to construct the Unit, then the remaining fields in the order
        /// SaveUnit wrote them; the next link is left for LoadFile to set.
        /// </summary>
        static Unit LoadUnit(Stream fs, long len) {
            BinaryReader br = new System.IO.BinaryReader(fs);
            byte[] bb = new byte[len];
            fs.Read(bb, 0, (int) len);

            MemoryStream ms = new System.IO.MemoryStream(bb);
            br = new BinaryReader(ms);

            UnitGroup group = (UnitGroup) br.ReadInt32();
            UnitType u = (UnitType) br.ReadInt32();
            Unit unit = new Unit(u, group);
            unit.baseValue = br.ReadInt32();
            unit.exponent = br.ReadInt32();
            unit.expoRange = br.ReadInt32();
            unit.operatorId = (OpId) br.ReadInt32();


            unit.name = br.ReadString();
            unit.symbol = br.ReadString();
            return unit;
        }

        /// <summary>
        /// Save the given Chartbox
        /// </summary>
        public static void SaveChartBox(ChartBox cb, Stream fs, bool isPlot) {
            // Writes the chart extension block, then the layout block. LoadChartBox reads
            // everything after BorderColor only if bytes remain, so shorter blocks still load. WPF
            // colors are packed as the bytes B, G, R, A and turned into an int with BitConverter:
            // on a little-endian machine opaque red (A 255, R 255, G 0, B 0) becomes 0xFFFF0000.
            ChartBoxExtension(cb, fs);

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            // if edit on worksheet save absolute position
            if (cb.Parent == Box.Worksheet) {
                bw.Write((int) cb.absolutX);
                bw.Write((int) cb.absolutY);
            } else {
                // if edit is inside of a fixed box save frame position
                bw.Write((int) cb.FrameLeft);
                bw.Write((int) cb.FrameTop);
            }

            bw.Write((int) cb.FrameWidth);
            bw.Write((int) cb.FrameHeight);
            bw.Write((int) cb.PrimSeriesType);
            bw.Write(Tools.TxToAscii(cb.AxisYReferenceName));
            bw.Write(cb.View3d);
            bw.Write(cb.LabelEnabled);

            // Nine zero ints fill a fixed gap that LoadChartBox reads and discards, so both sides
            // must use the same count.
            for (int i = 0; i < 9; i++) {
                bw.Write((int) 0);
            }
            bw.Write(cb.referenceNumber);
            bw.Write(cb.ChartTitle);
            bw.Write(cb.seriesColor.Length);
            // Series colors are written after their count with System.Drawing's ToArgb;
            // LoadChartBox reads each value only to move past it, and the new array keeps default
            // entries.
            for (int j = 0; j < cb.seriesColor.Length; j++) {
                bw.Write(cb.seriesColor[j].ToArgb());
            }
            bw.Write(cb.SeriesName.Length);
            for (int i = 0; i < cb.SeriesName.Length; i++) {
                bw.Write(cb.SeriesName[i]);
            }
            bw.Write(cb.legendBackColor.ToArgb());
            int lc;
            System.Windows.Media.Color mc;
            // If reading the legend foreground throws, black is written; font size and family fall
            // back to 11 and Arial the same way, so the block keeps its layout.
            try {
                mc = (cb.legende.Foreground as SolidColorBrush).Color;
            } catch (Exception) {
                mc = System.Windows.Media.Colors.Black;
            }
            lc = BitConverter.ToInt32(new byte[] { mc.B, mc.G, mc.R, mc.A }, 0);
            bw.Write(lc);
            try {
                bw.Write((int) cb.legende.FontSize);
            } catch (Exception) {
                bw.Write((int) 11);
            }
            try {
                bw.Write(cb.legende.FontFamily.ToString());
            } catch (Exception) {
                bw.Write("Arial");
            }
            bw.Write((int) cb.legendDocking);
            bw.Write(cb.ShowLegend);
            bw.Write(cb.AxisEnabled);
            bw.Write(cb.CrossingX);
            bw.Write(cb.CrossingY);
            bw.Write(cb.X2Axis);
            bw.Write(cb.Y2Axis);
            bw.Write(cb.XInterval);
            bw.Write(cb.YInterval);
            bw.Write(cb.XReversed);
            bw.Write(cb.YReversed);
            bw.Write(cb.XLogarithmic);
            bw.Write(cb.LogarithmicY);
            bw.Write(cb.MinimumValueX);
            // A fixed 1.0 is written where LoadChartBox reads d1 and drops it; the 4711 written
            // further down is read back and dropped the same way.
            bw.Write((double) 1);
            bw.Write((int) cb.BackgroundStyle);

            mc = cb.BackgroundColor;
            lc = BitConverter.ToInt32(new byte[] { mc.B, mc.G, mc.R, mc.A }, 0);
            bw.Write(lc);
            mc = cb.background2;
            lc = BitConverter.ToInt32(new byte[] { mc.B, mc.G, mc.R, mc.A }, 0);
            bw.Write(lc);
            mc = cb.BorderColor;
            lc = BitConverter.ToInt32(new byte[] { mc.B, mc.G, mc.R, mc.A }, 0);
            bw.Write(lc);
            bw.Write(Tools.TxToAscii(cb.AxisXReferenceName));
            // 0 stands for a missing axis reference box, and GetAxisReferenceBox returns null for
            // any number not above 0.
            if (cb.AxisYReferenceBox != null)
                bw.Write(cb.AxisYReferenceBox.referenceNumber);
            else
                bw.Write((int) 0);
            if (cb.AxisXReferenceBox != null)
                bw.Write(cb.AxisXReferenceBox.referenceNumber);
            else
                bw.Write((int) 0);
            bw.Write(GetParentKey(cb));
            bw.Write((double) cb.Chart2d.BorderThickness.Left);
            bw.Write((int) cb.legendAlign);
            bw.Write(cb.ShadowEnabled);
            bw.Write(cb.ScrollbarEnabled);
            bw.Write(cb.TitleText);
            bw.Write(cb.TitleFontSize);
            lc = BitConverter.ToInt32(new byte[] { cb.TitleFontColor.B, cb.TitleFontColor.G, cb.TitleFontColor.R, cb.TitleFontColor.A }, 0);
            bw.Write(lc);
            bw.Write(cb.ChartTheme);
            bw.Write((int) cb.lightingMode);
            bw.Write(cb.AxisXTitle);
            bw.Write(cb.AxisYTitle);
            bw.Write(cb.YFormat);
            bw.Write(cb.LogarithmicBaseY);
            bw.Write(cb.XFormat);
            bw.Write(cb.LightWeight);
            bw.Write(cb.MinimumValueY);
            bw.Write((double) 4711);
            bw.Write(cb.LogarithmicBaseX);
            bw.Write(cb.GridXEnabled);
            bw.Write(cb.GridYEnabled);
            bw.Write(cb.ZoomEnabled);
            bw.Write(cb.InterlaceY);
            bw.Write(cb.UndoId);
            bw.Write(cb.GridEnabled);
            bw.Write(cb.ShowMarker);
            bw.Write(cb.CrossLines);

            ms.Seek(0, SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            // Chart and plot share the layout; only the code in the header differs, and
            // LoadChartBox builds a PlotBox or ChartBox from the isPlot argument its caller
            // passes.
            if (isPlot) {
                bw.Write((int) 6); // PlotBox
            } else {
                bw.Write((int) 5); // ChartBox
            }

            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        static void ChartBoxExtension(ChartBox cb, Stream fs) {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(true); // IsToolboxVisible
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 21); // Chartbox extension
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        /// <summary>
        /// Creates a PlotBox or ChartBox on Box.Worksheet, adds it, and fills it in SaveChartBox
        /// order. Axis reference boxes are looked up at once with GetAxisReferenceBox, which finds
        /// them because math boxes are written before charts; the parent key is only stored for
        /// SetReferenceBoxes. The casts to MathBox expect those numbers to belong to math boxes.
        /// </summary>
        public static Box LoadChartBox(Stream fs, FileHeader fh, bool isPlot) {
            BinaryReader br = new BinaryReader(fs);
            byte[] bb = new byte[fh.blockLength];
            fs.Read(bb, 0, (int) fh.blockLength);
            MemoryStream ms = new MemoryStream(bb);

            // create a new math box and insert it into the worksheet
            ChartBox cb;
            if (isPlot) {
                cb = new PlotBox(new Point(0, 0), Box.Worksheet);
            } else {
                cb = new ChartBox(new Point(0, 0), Box.Worksheet);
            }
            cb.AddBox();
            br = new BinaryReader(ms);

            cb.FrameLeft = br.ReadInt32();
            cb.FrameTop = br.ReadInt32();
            cb.FrameWidth = br.ReadInt32();
            cb.FrameHeight = br.ReadInt32();
            cb.PrimSeriesType = (DisplayChart.ChartType) br.ReadInt32();
            // The name array is sized to the current AxisYReferenceName length and filled from the
            // ASCII string by CopyAsciiToTx.
            TChar[] s = new TChar[cb.AxisYReferenceName.Length];
            Tools.CopyAsciiToTx(br.ReadString(), ref s);
            cb.AxisYReferenceName = s;
            cb.View3d = br.ReadBoolean();
            cb.LabelEnabled = br.ReadBoolean();

            for (int i = 0; i < 9; i++) {
                int temp = br.ReadInt32();
            }
            cb.referenceNumber = br.ReadInt32();
            cb.SetTitle(br.ReadString());
            // The stored count sizes seriesColor; each color is then read only to advance the
            // reader.
            int dat = br.ReadInt32();
            cb.seriesColor = new System.Drawing.Color[dat];
            for (int i = 0; i < dat; i++) {
                var color = br.ReadInt32();
            }
            dat = br.ReadInt32();
            cb.SeriesName = new string[dat];
            for (int i = 0; i < dat; i++) {
                cb.SeriesName[i] = br.ReadString();
            }
            cb.legendBackColor = System.Drawing.Color.FromArgb(br.ReadInt32());
            int lc = br.ReadInt32();
            // Reverses the B, G, R, A packing: on a little-endian machine GetBytes returns the
            // bytes in that order, so lb[3] is alpha and lb[0] blue. Example: 0xFFFF0000 gives A
            // 255, R 255, G 0, B 0.
            byte[] lb = BitConverter.GetBytes(lc);
            System.Windows.Media.Color mc = System.Windows.Media.Color.FromArgb(lb[3], lb[2], lb[1], lb[0]);
            cb.legende.Foreground = new SolidColorBrush(mc);
            cb.legende.FontSize = (int) br.ReadInt32();
            cb.legende.FontFamily = new System.Windows.Media.FontFamily(br.ReadString());
            cb.legendDocking = (Dock) br.ReadInt32();
            cb.ShowLegend = br.ReadBoolean();
            cb.AxisEnabled = br.ReadBoolean();
            cb.CrossingX = br.ReadDouble();
            cb.CrossingY = br.ReadDouble();
            cb.X2Axis = br.ReadBoolean();
            cb.Y2Axis = br.ReadBoolean();
            cb.XInterval = br.ReadDouble();
            cb.YInterval = br.ReadDouble();
            cb.XReversed = br.ReadBoolean();
            cb.YReversed = br.ReadBoolean();
            cb.XLogarithmic = br.ReadBoolean();
            cb.LogarithmicY = br.ReadBoolean();
            cb.MinimumValueX = br.ReadDouble();
            double d1 = br.ReadDouble();
            cb.BackgroundStyle = (ChartBackgroundStyle) br.ReadInt32();
            cb.BackgroundColor = TelvoVio.MediaDye.ColorFromInt(br.ReadInt32());
            cb.background2 = TelvoVio.MediaDye.ColorFromInt(br.ReadInt32());
            cb.BorderColor = TelvoVio.MediaDye.ColorFromInt(br.ReadInt32());
            if (ms.Position < ms.Length) {
                TChar[] ax = new TChar[cb.AxisXReferenceName.Length];
                Tools.CopyAsciiToTx(br.ReadString(), ref ax);
                cb.AxisXReferenceName = ax;
            }
            if (ms.Position < ms.Length) {
                int axisYRefboxRef = br.ReadInt32();
                cb.AxisYReferenceBox = (MathBox) GetAxisReferenceBox(axisYRefboxRef);
            }
            if (ms.Position < ms.Length) {
                int axisXRefBoxRef = br.ReadInt32();
                cb.AxisXReferenceBox = (MathBox) GetAxisReferenceBox(axisXRefBoxRef);
            }
            if (ms.Position < ms.Length) {
                cb.parentReferenceNumber = br.ReadInt32();
            }
            // From the border thickness to LogarithmicBaseX the fields are read as one group once
            // any byte remains; the single fields after it each have their own check.
            if (ms.Position < ms.Length) {
                cb.Chart2d.BorderThickness = new Thickness(br.ReadDouble());
                cb.legendAlign = (TelvoVio.LegendAlign) br.ReadInt32();
                cb.ShadowEnabled = br.ReadBoolean();
                cb.ScrollbarEnabled = br.ReadBoolean();
                cb.TitleText = br.ReadString();
                cb.TitleFontSize = br.ReadDouble();
                cb.TitleFontColor = TelvoVio.MediaDye.ColorFromInt(br.ReadInt32());
                cb.ChartTheme = br.ReadInt32();
                cb.lightingMode = (TelvoVio.ChartLightingMode) br.ReadInt32();
                cb.AxisXTitle = br.ReadString();
                cb.AxisYTitle = br.ReadString();
                cb.YFormat = br.ReadString();
                cb.LogarithmicBaseY = br.ReadDouble();
                cb.XFormat = br.ReadString();
                cb.LightWeight = br.ReadBoolean();
                cb.MinimumValueY = br.ReadDouble();
                d1 = br.ReadDouble();
                cb.LogarithmicBaseX = br.ReadDouble();
            }
            if (ms.Position < ms.Length)
                cb.GridXEnabled = br.ReadBoolean();

            if (ms.Position < ms.Length)
                cb.GridYEnabled = br.ReadBoolean();
            if (ms.Position < ms.Length)
                cb.ZoomEnabled = br.ReadBoolean();

            if (ms.Position < ms.Length)
                cb.InterlaceY = br.ReadInt32();
            if (ms.Position < ms.Length)
                cb.UndoId = br.ReadInt32();
            if (ms.Position < ms.Length)
                cb.GridEnabled = br.ReadBoolean();
            if (ms.Position < ms.Length)
                cb.ShowMarker = br.ReadBoolean();
            if (ms.Position < ms.Length)
                cb.CrossLines = br.ReadBoolean();

            Box.BringToFront(cb);
            cb.Refresh();
            // The parked chart extension is cleared so it does not carry over to a later chart.
            chartBoxExtension = null;
            return cb;
        }
        /// <summary>
        /// Reads only the first byte into a fresh ChartBoxExtension; the block was already copied
        /// into bb, so the stream is past it.
        /// </summary>
        public static void LoadChartboxExtentions(System.IO.Stream fs, FileHeader fh) {
            chartBoxExtension = new ChartBoxExtension();

            byte[] bb = new byte[fh.blockLength];
            BinaryReader br = new BinaryReader(fs);
            fs.Read(bb, 0, (int) fh.blockLength);
            MemoryStream ms = new MemoryStream(bb);
            br = new BinaryReader(ms);
            chartBoxExtension.IsToolboxVisible = br.ReadBoolean();
        }

        /// <summary>
        /// Save the given Plotbox
        /// </summary>
        public static void SavePlotBox(PlotBox box, Stream fs) {
            // Writes the chart part with the plot code, then a second block with the same code
            // whose payload is just the PlotNumber int. The two stay adjacent because LoadPlotBox
            // reads the second header directly after the first block for keys of 67000 or more.
            SaveChartBox((ChartBox) box, fs, true);

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(box.PlotNumber);

            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 6); // PlotBox
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        /// <summary>
        /// Loads the layout as a PlotBox, then for keys of 67000 or more reads the next header and
        /// its block itself and takes PlotNumber from it.
        /// </summary>
        public static Box LoadPlotBox(Stream fs, FileHeader fh) {
            PlotBox pb = LoadChartBox(fs, fh, true) as PlotBox;
            if (fh.versionKey >= 67000) {
                BinaryReader br = new BinaryReader(fs);
                fh.versionKey = br.ReadInt32();
                fh.bt = (BoxType) br.ReadInt32();
                fh.blockLength = br.ReadInt64();
                byte[] bb = new byte[fh.blockLength];
                fs.Read(bb, 0, (int) fh.blockLength);
                MemoryStream ms = new MemoryStream(bb);
                br = new BinaryReader(ms);
                pb.PlotNumber = br.ReadInt32();
            }
            return pb;
        }
        public static void SaveSurfaceBox(object sb, Stream fs) {

        }
        /// <summary>
        /// Parses a surface block into locals only and returns null without creating a box. The
        /// block was already copied into bb, so the file stream is past it; the optional trailing
        /// groups use the same bytes-remaining checks as the other loaders.
        /// </summary>
        public static Box LoadSurfaceBox(Stream fs, FileHeader fh) {
            BinaryReader br = new BinaryReader(fs);
            byte[] bb = new byte[fh.blockLength];
            fs.Read(bb, 0, (int) fh.blockLength);
            MemoryStream ms = new MemoryStream(bb);
            br = new BinaryReader(ms);
            int l = br.ReadInt32(); // left
            int t = br.ReadInt32(); // top
            int w = br.ReadInt32(); // width
            int h = br.ReadInt32(); // height
            string title = br.ReadString(); // title
            bool b1 = br.ReadBoolean(); // showLegend
            bool b2 = br.ReadBoolean(); // gridEnabled
            string typeStr = br.ReadString(); // Type string
            double d1 = br.ReadDouble(); // limits
            double d2 = br.ReadDouble(); // limits
            int i1 = br.ReadInt32(); // limits
            int i2 = br.ReadInt32(); // limits
            int i3 = br.ReadInt32(); // limits
            bool b3 = br.ReadBoolean(); // limits
            bool b4 = br.ReadBoolean(); // lineart
            int i4 = br.ReadInt32(); // number values
            d1 = br.ReadDouble(); // number values
            i1 = br.ReadInt32(); // number values
            d2 = br.ReadDouble(); // number values

            if (ms.Position < ms.Length) {
                d1 = br.ReadDouble(); // base color red
            }
            if (ms.Position < ms.Length) {
                d2 = br.ReadDouble(); // base color green
            }
            if (ms.Position < ms.Length)
                d2 = br.ReadDouble(); // second base color blue
            if (ms.Position < ms.Length)
                b1 = br.ReadBoolean(); // crossline

            if (ms.Length > ms.Position) {
                string addColorsTitle = br.ReadString();
                double cRed = br.ReadDouble();
                string addColorsTitle2 = br.ReadString();
                double cGreen = br.ReadDouble();
                string addColorsTitle3 = br.ReadString();
                double cBlue = br.ReadDouble();
            }

            // additional base color
            if (ms.Position < ms.Length) {
                double cRed = br.ReadDouble();
                double cGreen = br.ReadDouble();
                double cBlue = br.ReadDouble();
            }
            if (ms.Position < ms.Length) {
                int is1 = br.ReadInt32(); // limits
            }

            // Permanent types
            if (ms.Position < ms.Length) {
                string x1 = br.ReadString();
                string x2 = br.ReadString();
            }
            if (ms.Position < ms.Length) {
                bool live = br.ReadBoolean();
                bool debug = br.ReadBoolean();
            }
            if (ms.Position < ms.Length) {
                int zoomLvl = br.ReadInt32();
            }
            return null;
        }
        /// <summary>
        /// Because actually surface boxes are not used, this is for future use
        /// </summary>
        public static Box xxLoadSurfaceBox(Stream fs, FileHeader fh) {
            return null;
        }
        /// <summary>
        /// Writes the slider extension block, then the slider: position, size, name, the reference
        /// name as ASCII (empty if none), the reference box's number or -1, its own number, the
        /// parent key and five copies of FrameHeight. LoadSliderBox reads the five ints one after
        /// another into FrameHeight, so the last one is kept.
        /// </summary>
        private static void SaveSliderBox(WpfSliderBox sb, Stream fs) {
            SaveSliderBoxExtension(sb, fs);
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            if (sb.Parent == Box.Worksheet) {
                bw.Write((int) sb.absolutX);
                bw.Write((int) sb.absolutY);
            } else {
                bw.Write((int) sb.FrameLeft);
                bw.Write((int) sb.FrameTop);
            }
            bw.Write((int) sb.FrameWidth);
            bw.Write((int) sb.FrameHeight);
            bw.Write(sb.sliderName);
            if (sb.referenceName != null) {
                bw.Write(Tools.TxToAscii(sb.referenceName));
            } else {
                bw.Write("");
            }
            if (sb.referenceBox != null) {
                bw.Write(sb.referenceBox.referenceNumber);
            } else {
                bw.Write((int) -1);
            }
            bw.Write(sb.referenceNumber);
            bw.Write(GetParentKey(sb));
            bw.Write((int) sb.FrameHeight);
            bw.Write((int) sb.FrameHeight);
            bw.Write((int) sb.FrameHeight);
            bw.Write((int) sb.FrameHeight);
            bw.Write((int) sb.FrameHeight);

            ms.Seek(0, SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 4); // SliderBox
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        private static void SaveSliderBoxExtension(WpfSliderBox sb, Stream fs) {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(true); // IsToolboxVisible
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 26); // Sliderbox extension
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        /// <summary>
        /// Resolves the reference box at once: below key 60000 it takes the first non-worksheet
        /// math box from GetMathBox5000, otherwise the box with the stored number. The reference
        /// name is read into a 64-entry TChar buffer, and the parent key is stored for
        /// SetReferenceBoxes.
        /// </summary>
        private static void LoadSliderBox(Stream fs, FileHeader fh) {
            BinaryReader br = new BinaryReader(fs);
            byte[] bb = new byte[fh.blockLength];
            TChar[] ax = new TChar[64];
            fs.Read(bb, 0, (int) fh.blockLength);

            MemoryStream ms = new MemoryStream(bb);
            WpfSliderBox eb = new WpfSliderBox();
            eb.AddBox();
            br = new BinaryReader(ms);
            eb.FrameLeft = br.ReadInt32();
            eb.FrameTop = br.ReadInt32();
            eb.FrameWidth = br.ReadInt32();
            eb.FrameHeight = br.ReadInt32();
            eb.sliderName = br.ReadString();
            eb.RefreshTitle();
            Tools.CopyAsciiToTx(br.ReadString(), ref ax);
            // A stored -1 for no reference box matches no number handed out by SaveFile, since
            // those start at 1.
            int referenceBoxRef = br.ReadInt32();
            Box b;
            if (fh.versionKey < 60000) {
                b = GetMathBox5000();
            } else {
                b = GetReferenceBox(referenceBoxRef);
            }
            eb.SetReferenceName(ax, b as MathBox);
            eb.referenceNumber = br.ReadInt32();
            eb.parentReferenceNumber = br.ReadInt32();
            eb.FrameHeight = br.ReadInt32();
            eb.FrameHeight = br.ReadInt32();
            eb.FrameHeight = br.ReadInt32();
            eb.FrameHeight = br.ReadInt32();
            eb.FrameHeight = br.ReadInt32();
            eb.Refresh();
        }
        static void LoadSliderBoxExtentions(Stream fs, FileHeader fh) {
            sliderBoxExtension = new SliderBoxExtension();
            byte[] bb = new byte[fh.blockLength];
            BinaryReader br = new BinaryReader(fs);
            fs.Read(bb, 0, (int) fh.blockLength);
            MemoryStream ms = new MemoryStream(bb);
            br = new BinaryReader(ms);
            sliderBoxExtension.IsToolboxVisible = br.ReadBoolean();
        }
        // Save a microphone box
        private static void SaveMicrophoneBox(MicrophoneBox mb, Stream fs) {
            // No extension block precedes a microphone. The parent key comes before the name here,
            // and LoadMicrophoneBox reads them in that order.
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            if (mb.Parent == Box.Worksheet) {
                bw.Write((int) mb.absolutX);
                bw.Write((int) mb.absolutY);
            } else {
                bw.Write((int) mb.FrameLeft);
                bw.Write((int) mb.FrameTop);
            }
            bw.Write((int) mb.FrameWidth);
            bw.Write((int) mb.FrameHeight);
            bw.Write(GetParentKey(mb));
            bw.Write(mb.MicrophoneName);

            ms.Seek(0, SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 18); // MicrophoneBox
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        // Load the Microphone box
        static void LoadMicrophoneBox(Stream fs, FileHeader fh) {
            // The parent is resolved while loading: a key above 0 moves the box into that box if
            // it is already in Box.BoxList, and otherwise leaves it where AddBox put it;
            // parentReferenceNumber is not set, so SetReferenceBoxes does not try again.
            BinaryReader br = new BinaryReader(fs);
            byte[] bb = new byte[fh.blockLength];
            fs.Read(bb, 0, (int) fh.blockLength);

            MemoryStream ms = new MemoryStream(bb);
            MicrophoneBox eb = new MicrophoneBox(0, 0);
            eb.AddBox();

            br = new BinaryReader(ms);
            eb.FrameLeft = br.ReadInt32();
            eb.FrameTop = br.ReadInt32();
            eb.FrameWidth = br.ReadInt32();
            eb.FrameHeight = br.ReadInt32();
            int parent = br.ReadInt32();
            if (parent > 0) {
                Box b = GetReferenceBox(parent);

                if (b != null) {
                    (eb.Parent as Box).Children.Remove(eb);
                    b.Children.Add(eb);
                    eb.InitGridPosition();
                }
            }
            eb.MicrophoneName = br.ReadString();
            eb.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Renders the picture source through an ImageBrush on a Grid into a RenderTargetBitmap at
        /// 96 DPI, so one device-independent unit becomes one pixel, and stores the result as PNG.
        /// Example: a 300 by 200 source yields a 300 by 200 PNG whatever the format it was loaded
        /// from. The extension block is written first.
        /// </summary>
        static void SaveImageBox(ImageBox ib, Stream fs) {
            SaveImageBoxExtension(ib, fs);
            MemoryStream ms = new MemoryStream();
            Grid grid = new Grid();
            grid.Background = new ImageBrush(ib.picture.Source);
            Size grootte = new System.Windows.Size(ib.picture.Source.Width, ib.picture.Source.Height);
            grid.Measure(grootte);
            // The Grid is not part of the visual tree, so Measure and Arrange give it the layout
            // size at which RenderTargetBitmap draws it.
            grid.Arrange(new Rect(grootte));
            RenderTargetBitmap bmp = new RenderTargetBitmap((int) ib.picture.Source.Width,
                            (int) ib.picture.Source.Height, 96.0, 96.0, System.Windows.Media.PixelFormats.Default);
            bmp.Render(grid);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            encoder.Save(ms);

            ms.Seek(0, System.IO.SeekOrigin.Begin);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 2); // ImageBox
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        /// <summary>
        /// Writes frame and size, three flags, the reference number and the parent key as the
        /// ImageData block; LoadImageData reads the first two flags and discards them.
        /// </summary>
        static void SaveImageData(ImageBox ib, Stream fs) {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            if (ib.Parent == Box.Worksheet) {
                bw.Write((int) ib.absolutX);
                bw.Write((int) ib.absolutY);
            } else {
                bw.Write((int) ib.FrameLeft);
                bw.Write((int) ib.FrameTop);
            }
            bw.Write((int) ib.FrameWidth);
            bw.Write((int) ib.FrameHeight);
            bw.Write(ib.IsMaintainRatio);
            bw.Write(ib.IsOriginalSize);
            bw.Write(ib.IsTransparent);
            bw.Write(ib.referenceNumber);
            bw.Write(GetParentKey(ib));
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 12); // ImageData
            bw.Write(ms.Length);
            ms.CopyTo(fs, (int) ms.Length);
        }
        static void SaveImageBoxExtension(ImageBox ib, Stream fs) {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(true); // IsToolboxVisible
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 25); // Imagebox extension
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        /// <summary>
        /// Decodes the PNG payload into a BitmapImage over a MemoryStream and wraps it in a new
        /// Image; LoadFile keeps it until the ImageData block creates the box.
        /// </summary>
        static Image LoadImageBox(Stream fs, long len) {
            byte[] bb = new byte[len];
            fs.Read(bb, 0, (int) len);
            MemoryStream ms = new MemoryStream(bb);
            Image pic = new Image();
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.StreamSource = ms;
            bitmap.EndInit();
            pic.Source = bitmap;
            return pic;

        }
        /// <summary>
        /// Builds the ImageBox from the picture of the preceding Image block, so an ImageData block
        /// without one receives null. The maintain-ratio and original-size flags are read but not
        /// applied, and the parent key is kept for SetReferenceBoxes.
        /// </summary>
        static void LoadImageData(Stream fs, FileHeader fh, Image image) {
            byte[] bb = new byte[fh.blockLength];
            fs.Read(bb, 0, (int) fh.blockLength);
            MemoryStream ms = new MemoryStream(bb);
            BinaryReader br = new BinaryReader(ms);

            ImageBox ib = new ImageBox(image, Box.Worksheet, ToolbarVisibility.Visible);
            ib.AddBox();
            ib.FrameLeft = br.ReadInt32();
            ib.FrameTop = br.ReadInt32();
            ib.FrameWidth = br.ReadInt32();
            ib.FrameHeight = br.ReadInt32();
            bool dummy1 = br.ReadBoolean();
            bool dummy2 = br.ReadBoolean();
            ib.IsTransparent = br.ReadBoolean();
            ib.referenceNumber = br.ReadInt32();

            if (ms.Position < ms.Length) {
                ib.parentReferenceNumber = br.ReadInt32();
            }
            ib.SetNewSize();
            ib.Refresh();
        }
        static void LoadImageBoxExtentions(Stream fs, FileHeader fh) {
            imageBoxExtension = new ImageBoxExtension();

            byte[] bb = new byte[fh.blockLength];
            BinaryReader br = new BinaryReader(fs);
            fs.Read(bb, 0, (int) fh.blockLength);
            MemoryStream ms = new MemoryStream(bb);
            br = new BinaryReader(ms);
            imageBoxExtension.IsToolboxVisible = br.ReadBoolean();
        }
        /// <summary>
        /// Writes len TChars as 16-bit values from dblChar; ReadXString reads them back the same
        /// way, so writer and reader must agree on len.
        /// </summary>
        static void WriteXString(BinaryWriter bw, TChar[] ch, int len) {
            for (int i = 0; i < len; i++) {
                bw.Write((short) ch[i].dblChar);
            }
        }
        /// <summary>
        /// Fills the first len entries of ch, so the array must hold at least len entries.
        /// </summary>
        static void ReadXString(BinaryReader br, ref TChar[] ch, int len) {
            for (int i = 0; i < len; i++) {
                ch[i].dblChar = (ushort) br.ReadInt16();
            }
        }

        // edit store data - label (Anzeigefeld)
        static void SaveLabelBox(LabelBoxWpf lb, Stream fs) {
            // LoadLabelBox reads frame position and angle back as doubles and the int 0 after the
            // font size into trinomD. One string is written, the info text or the reference text
            // depending on IsInfoText, and the loader picks its target after reading that flag
            // later in the block. The reference TChars are written at their current length while
            // LoadLabelBox always reads 64, so the layout holds only for a 64-entry reference.
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(lb.FrameLeft);
            bw.Write(lb.FrameTop);
            bw.Write(lb.RotateAngle);
            bw.Write(TelvoVio.MediaDye.BrushToInt((SolidColorBrush) lb.ForeColorBrush));
            bw.Write(TelvoVio.MediaDye.BrushToInt((SolidColorBrush) lb.BackColorBrush));
            bw.Write(lb.FontFamilyName);
            bw.Write((int) lb.FontSize);
            bw.Write((int) 0);
            if (lb.IsInfoText) {
                bw.Write(lb.InfoText);
            } else {
                bw.Write(lb.referenceText);
            }
            WriteXString(bw, lb.reference, ((TChar[]) lb.reference).Length);
            bw.Write(lb.symbol);
            bw.Write(lb.IsInfoText);
            bw.Write(lb.IsTransparent);
            bw.Write(GetParentKey(lb));
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 8); // label wpf            
            bw.Write(ms.Length);
            ms.CopyTo(fs, (int) ms.Length);
        }
        /// <summary>
        /// Linear search of Box.BoxList for the first box with reference number n, or null. Only
        /// boxes loaded so far are in the list, which is why loaders that call it during the load
        /// can only link to boxes earlier in the file.
        /// </summary>
        static Box GetReferenceBox(int n) {
            for (Box b = Box.BoxList; b != null; b = b.next) {
                if (b.referenceNumber == n)
                    return b;
            }
            return null;
        }
        /// <summary>
        /// Returns the first math box in Box.BoxList that is not a worksheet, or null;
        /// LoadSliderBox uses it for keys below 60000.
        /// </summary>
        static Box GetMathBox5000() {
            for (Box b = Box.BoxList; b != null; b = b.next) {
                if (b is MathBox && !(b as MathBox).IsWorkSheet)
                    return b;
            }
            return null;
        }
        // edit store data - label (Anzeigefeld)
        static void LoadLabelBox(Stream fs, FileHeader fh) {
            // Reads the SaveLabelBox layout: position and angle as doubles, colors, font, the
            // shared text string, 64 reference TChars, then the flags and parent key. The text
            // goes to InfoText or referenceText once IsInfoText is known, and the position is
            // applied after all fields are read. An empty text shows the word Label, and a
            // non-empty reference text is drawn through DisplayTools.WriteTextToLabel with the
            // symbol flag.
            long nRet = fh.blockLength;
            BinaryReader br = new System.IO.BinaryReader(fs);
            byte[] bb = new byte[nRet];
            fs.Read(bb, 0, (int) nRet);
            MemoryStream ms = new MemoryStream(bb);

            LabelBoxWpf lbw = new LabelBoxWpf(Box.Worksheet);
            lbw.AddBox();

            br = new BinaryReader(ms);
            double l = br.ReadDouble();
            double t = br.ReadDouble();
            lbw.RotateAngle = br.ReadDouble();
            lbw.ForeColorBrush = TelvoVio.MediaDye.BrushFromInt(br.ReadInt32());
            lbw.BackColorBrush = TelvoVio.MediaDye.BrushFromInt(br.ReadInt32());
            lbw.FontFamilyName = br.ReadString();
            lbw.FontSize = br.ReadInt32();
            int trinomD = br.ReadInt32();
            lbw.label.FontFamily = new FontFamily(lbw.FontFamilyName);
            string str = br.ReadString();
            lbw.reference = new TChar[64];
            TChar[] tch = new TChar[64];
            ReadXString(br, ref tch, 64);
            lbw.reference = tch;
            lbw.symbol = br.ReadBoolean();
            lbw.IsInfoText = br.ReadBoolean();
            if (lbw.IsInfoText) {
                lbw.InfoText = str;
            } else {
                lbw.referenceText = str;
            }
            lbw.IsTransparent = br.ReadBoolean();
            // LoadFile calls this loader only for keys from 60000, so this check always passes
            // here.
            if (fh.versionKey >= 50100) {
                lbw.parentReferenceNumber = br.ReadInt32();
            }
            lbw.FrameLeft = l;
            lbw.FrameTop = t;
            Box.BringToFront(lbw);
            if (lbw.IsInfoText) {
                if (lbw.InfoText.Length == 0)
                    lbw.Text = "Label";
            } else {
                if (lbw.referenceText.Length > 0) {
                    DisplayTools.WriteTextToLabel(lbw, lbw.referenceText, lbw.symbol);
                } else {
                    lbw.Text = "Label";
                }
            }
            lbw.Refresh();
        }
        // edit store data - label (Anzeigefeld)
        static void LoadLabelBox5000(Stream fs, FileHeader fh) {
            // Older label layout with int position and angle; the text always goes to
            // referenceText, whatever IsInfoText says. From key 50100 a parent key above 0 moves
            // the label at once into that box if it is already loaded; otherwise it stays where it
            // was added.
            long nRet = fh.blockLength;
            BinaryReader br = new System.IO.BinaryReader(fs);
            byte[] bb = new byte[nRet];
            fs.Read(bb, 0, (int) nRet);
            MemoryStream ms = new MemoryStream(bb);

            LabelBoxWpf lbw = new LabelBoxWpf(Box.Worksheet);
            lbw.AddBox();

            br = new BinaryReader(ms);
            int left = br.ReadInt32();
            int top = br.ReadInt32();
            lbw.RotateAngle = br.ReadInt32();
            lbw.ForeColorBrush = TelvoVio.MediaDye.BrushFromInt(br.ReadInt32());
            lbw.BackColorBrush = TelvoVio.MediaDye.BrushFromInt(br.ReadInt32());
            lbw.FontFamilyName = br.ReadString();
            lbw.FontSize = br.ReadInt32();
            int trinomD = br.ReadInt32();
            lbw.label.FontFamily = new FontFamily(lbw.FontFamilyName);
            lbw.referenceText = br.ReadString();
            lbw.reference = new TChar[64];

            TChar[] tch = new TChar[64];
            ReadXString(br, ref tch, 64);
            lbw.reference = tch;
            lbw.symbol = br.ReadBoolean();
            lbw.IsInfoText = br.ReadBoolean();
            lbw.IsTransparent = br.ReadBoolean();
            if (fh.versionKey >= 50100) {
                int parent = br.ReadInt32();
                if (parent > 0) {
                    Box b = GetReferenceBox(parent);

                    if (b != null) {
                        (lbw.Parent as Canvas).Children.Remove(lbw);
                        b.Children.Add(lbw);
                    }
                }
            }
            lbw.FrameLeft = left;
            lbw.FrameTop = top;
            if (lbw.IsInfoText) {
                if (lbw.InfoText.Length == 0)
                    lbw.Text = "Label";
            } else {
                if (lbw.referenceText.Length > 0) {
                    DisplayTools.WriteTextToLabel(lbw, lbw.referenceText, lbw.symbol);
                } else {
                    lbw.Text = "Label";
                }
            }
            lbw.Refresh();
        }
        /// <summary>
        /// Writes one Format block per local format. talkResult and talkName come last, and
        /// LoadLocalFormat reads them only if bytes remain, so shorter blocks still load.
        /// </summary>
        static void SaveLocalFormat(FormatNode fn, Stream fs) {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(fn.Enabled);
            bw.Write(fn.format);
            bw.Write(fn.groupName);
            bw.Write(fn.index);
            bw.Write((int) fn.mode);
            bw.Write(fn.nodeName);
            bw.Write(fn.places);
            bw.Write((int) fn.prefixEnd);
            bw.Write((int) fn.prefixStart);
            bw.Write(fn.shortNode);
            bw.Write((int) fn.subMode);
            bw.Write(fn.text);
            bw.Write(fn.unitName);
            bw.Write(fn.talkResult);
            bw.Write(fn.talkName);

            ms.Seek(0, SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 17); // LocalFormat
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        /// <summary>
        /// Reads the fields in save order and recreates the node with FormatList.AddFormat. index
        /// and the value in shortNode's slot, read as a boolean into res, are only read to move
        /// past them. The string stored from fn.text is passed as shn, and the two prefixes are
        /// passed start first although the file stores the end first.
        /// </summary>
        static void LoadLocalFormat(Stream fs, long len) {
            BinaryReader br = new BinaryReader(fs);
            byte[] bb = new byte[len];
            fs.Read(bb, 0, (int) len);
            MemoryStream ms = new MemoryStream(bb);

            br = new BinaryReader(ms);
            bool b = br.ReadBoolean();
            string e = br.ReadString();
            string gr = br.ReadString();
            int ind = br.ReadInt32();
            DisplayMode dm = (DisplayMode) br.ReadInt32();
            string nd = br.ReadString();
            int pl = br.ReadInt32();
            Prefix pre = (Prefix) br.ReadInt32();
            Prefix ps = (Prefix) br.ReadInt32();
            bool res = br.ReadBoolean();
            DisplaySubMode sm = (DisplaySubMode) br.ReadInt32();
            string shn = br.ReadString();
            string un = br.ReadString();
            FormatNode fn = FormatList.AddFormat(gr, nd, shn, b, dm, sm, pl, un, e, ps, pre);
            if (ms.Position < ms.Length)
                fn.talkResult = br.ReadBoolean();
            if (ms.Position < ms.Length)
                fn.talkName = br.ReadBoolean();
        }


        // ****** save and load ******  file menu
        static void SavePageLock(Stream fs) {
            // Writes a header-only block whose length field is always 0; LoadPageLock reads
            // nothing for it, so the stream stays on the next header.
            BinaryWriter bw = new BinaryWriter(fs);
            int locks = 0;
            bw.Write((int) URTools.version);
            bw.Write((int) 13); // Page lock
            bw.Write((long) locks);
        }
        static void LoadPageLock(Stream fs, long v) {
        }
        // is units enabled ?
        static void SaveUnitsEnabled(Stream fs) {
            // Header-only block: the switch is stored as 1 or 0 in the length field, and
            // LoadUnitsEnabled turns Mode.IsUnitsEnabled on only for 1.
            BinaryWriter bw = new BinaryWriter(fs);
            int write;
            if (Mode.IsUnitsEnabled)
                write = 1;
            else
                write = 0;
            bw.Write((int) URTools.version);
            bw.Write((int) 19); // Units enabled
            bw.Write((long) write);
        }
        static void LoadUnitsEnabled(Stream fs, long v) {
            // The value arrives as the header's length; no payload follows it in the stream.
            Mode.IsUnitsEnabled = v == 1;

        }
        static void SaveIsDemoFile(Stream fs) {
            BinaryWriter bw = new BinaryWriter(fs);
            int write;
            if (SaveAsDemo)
                write = 1;
            else
                write = 0;
            bw.Write((int) URTools.version);
            bw.Write((int) 255); // isDemo
            bw.Write((long) write);
        }
        /// <summary>
        /// Any length value other than 1 clears Global.IsDemoFile; no payload follows the header.
        /// </summary>
        static void LoadIsDemoFile(Stream fs, long v) {
            Global.IsDemoFile = v == 1;

        }
        /// <summary>
        /// Stores the global prefixes, display mode, the worksheet's scroll offsets and
        /// NumberTools.triMode; the vertical offset precedes the horizontal one, and LoadSettings
        /// scrolls in the same order.
        /// </summary>
        static void SaveSettings(Stream fs) {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write((int) DisplayTools.APrefix);
            bw.Write((int) DisplayTools.EPrefix);
            bw.Write((int) DisplayTools.DisplayMode);

            bw.Write(MainWindow.Self.WorkSheetView.VerticalOffset);
            bw.Write(MainWindow.Self.WorkSheetView.HorizontalOffset);
            bw.Write((int) NumberTools.triMode);
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            bw = new BinaryWriter(fs);
            bw.Write((int) URTools.version);
            bw.Write((int) 27); // Settings
            bw.Write(ms.Length);

            ms.CopyTo(fs, (int) ms.Length);
        }
        /// <summary>
        /// Only the two prefixes are required; display mode, the scroll pair and the tri mode are
        /// each applied only if bytes remain, the offsets through ScrollToVerticalOffset and
        /// ScrollToHorizontalOffset.
        /// </summary>
        private static void LoadSettings(Stream fs, long len) {
            BinaryReader br = new BinaryReader(fs);
            byte[] bb = new byte[len];
            fs.Read(bb, 0, (int) len);
            MemoryStream ms = new MemoryStream(bb);

            br = new BinaryReader(ms);
            DisplayTools.APrefix = (Prefix) br.ReadInt32();
            DisplayTools.EPrefix = (Prefix) br.ReadInt32();
            if (ms.Position < ms.Length) {
                DisplayTools.DisplayMode = (DisplayMode) br.ReadInt32();
            }
            if (ms.Position < ms.Length) {
                MainWindow.Self.WorkSheetView.ScrollToVerticalOffset(br.ReadDouble());
                MainWindow.Self.WorkSheetView.ScrollToHorizontalOffset(br.ReadDouble());
            }
            if (ms.Position < ms.Length)
                NumberTools.triMode = (TriMode) br.ReadInt32();

        }
        /// <summary>
        /// Like GetReferenceBox but returns null for any n not above 0. This matters when boxes
        /// carry reference number 0, such as math boxes loaded from blocks below version 6: a
        /// stored 0 meaning no axis box would otherwise match the first of them.
        /// </summary>
        public static Box GetAxisReferenceBox(int n) {
            Box b = Box.BoxList;
            if (n > 0) {
                for (; b != null; b = b.next) {
                    if (b.referenceNumber == n) {
                        return b;
                    }
                }
            }
            return null;
        }
    }
}
