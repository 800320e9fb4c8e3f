/*
 * Holds the English or German texts for the application's tooltips in public static string fields
 * and applies them to a set of shared tooltip objects. A caller picks a language by calling
 * InitToolTipsEng or InitToolTipsGer. Each one runs that language's string-setting methods for the
 * box, math, program, image and chart groups, then calls InitBoxToolTips. InitBoxToolTips copies
 * the strings into the shared RibbonToolTip and RedToolTip instances and gives several of them a
 * common border and colour scheme through SetBorder. The tooltip objects are created once, when
 * the class's static fields are initialized, so elements can hold them before any text exists, and
 * a later language switch updates the same instances in place. The chart strings are only stored
 * in fields; no tooltip object in this class is built from them.
 */
using System.Windows.Controls.Ribbon;
using System;
using System.Linq;
using WPF.Controls;

namespace Alravio
{
    /// <summary>
    /// This class deals with the tooltips inside the application
    /// </summary>
    public static class ToolTips
    {
        #region Declaration

        #region "Box"
        /// <summary>
        /// Title and description for the close button's tooltip. They are written by
        /// InitBoxToolTipsEng or InitBoxToolTipsGer and copied into BoxCloseToolTip by
        /// InitBoxToolTips. Like the other string fields here they hold null until a language
        /// method runs, so copying them before that leaves the tooltip without text.
        /// </summary>
        public static string CloseBoxTitle;
        public static string CloseBoxDescription;
        /// <summary>
        /// Title and description written by InitMultToolTipsEng or InitMultToolTipsGer, together
        /// with the send-to-back, bring-to-front and anchor texts below.
        /// </summary>
        public static string DeleteBoxTitle;
        public static string DeleteBoxDescription;
        /// <summary>
        /// Copied into BoxSendToBackToolTip by InitBoxToolTips; the German method keeps the English
        /// title and translates only the description.
        /// </summary>
        public static string SendToBackTitle;
        public static string SendToBackDescription;
        /// <summary>
        /// Copied into BoxBringToFrontToolTip. The English and German methods give the title
        /// different English wordings, so the visible title changes with the language call.
        /// </summary>
        public static string BringToFrontTitle;
        public static string BringToFrontDescription;
        /// <summary>
        /// Set by InitMultToolTipsEng or InitMultToolTipsGer; the German method translates the
        /// description and keeps the English title.
        /// </summary>
        public static string AnchorTitle;
        public static string AnchorDescription;
        #endregion

        #region "Box math"

        /// <summary>
        /// Texts for three buttons, set in title and description pairs by InitMathResultTableEng or
        /// InitMathResultTableGer. No tooltip object in this class is built from them; they stay
        /// plain public fields.
        /// </summary>
        public static string mathNewFramButtonTitle;
        public static string mathNewFrameButtonDescription;
        public static string mathTableAxisButtonTitle;
        public static string mathTableAxisButtonDescription;
        public static string mathResultBoxButtonTitle;
        public static string mathResultBoxButtonDescription;

        #endregion

        #region "Program box"
        /// <summary>
        /// Filled by InitProgramBoxRibbonEng or InitProgramBoxRibbonGer, then copied into
        /// ProgramSaveToolTip, ProgramSaveAsToolTip and ProgramPrintToolTip by InitBoxToolTips.
        /// </summary>
        public static string ProgramSaveTitle;
        public static string ProgramSaveDescription;
        public static string ProgramSaveAsTitle;
        public static string ProgramSaveAsDescription;
        public static string ProgramPrintTitle;
        public static string ProgramPrintDescription;
        #endregion

        #region "AddIns image"

        /// <summary>
        /// Copied into ImageOriginalSizeToolTip by InitBoxToolTips.
        /// </summary>
        public static string ImageOriginalSizeTitle;
        public static string ImageOriginalSizeDescription;

        /// <summary>
        /// Copied into ImageMaintainRatioToolTip by InitBoxToolTips.
        /// </summary>
        public static string ImageMaintainRatioTitle;
        public static string ImageMaintainRatioDescription;

        /// <summary>
        /// Set by InitAddInsImageEng or InitAddInsImageGer and copied into ImageCopyToolTip by
        /// InitBoxToolTips.
        /// </summary>
        public static string ImageCopyTitle;
        public static string ImageCopyDescription;

        #endregion

        #region "Chart"

        /// <summary>
        /// Four shared footer texts that the per-chart footer fields reuse. Their names encode Y
        /// values per point and series count, as the English strings show: 1Point2PlusSeries means
        /// one Y value per point and two or more series, and 2Point1PlusSeries means two Y values
        /// per point and one or more series. They must be assigned before the chart fields that
        /// copy them, so both chart methods set them first.
        /// </summary>
        public static string ChartSerieFooterDescription1Point2PlusSeries;
        public static string ChartSerieFooterDescription1Point1PlusSeries;
        public static string ChartSerieFooterDescription1Point1Series;
        public static string ChartSerieFooterDescription2Point1PlusSeries;
        /// <summary>
        /// From here on, each chart type has a Title, a Description and a FooterDescription field,
        /// filled by InitChartSeriesEng or InitChartsSeriesGer. The footer is either one of the
        /// four shared texts above or a string of its own, used for types that need several Y
        /// values per point.
        /// </summary>
        public static string ChartSerieStackedArea100Title;
        public static string ChartSerieStackedArea100Description;
        public static string ChartSerieStackedArea100FooterDescription;
        public static string ChartSerieStackedBar100Title;
        public static string ChartSerieStackedBar100Description;
        public static string ChartSerieStackedBar100FooterDescription;
        public static string ChartSerieStackedColumn100Title;
        public static string ChartSerieStackedColumn100Description;
        public static string ChartSerieStackedColumn100FooterDescription;
        public static string ChartSerieAreaTitle;
        public static string ChartSerieAreaDescription;
        public static string ChartSerieAreaFooterDescription;
        public static string ChartSerieBarTitle;
        public static string ChartSerieBarDescription;
        public static string ChartSerieBarFooterDescription;
        /// <summary>
        /// The box plot footer has its own text, listing six Y values per point in a fixed order
        /// from the lower whisker to the median.
        /// </summary>
        public static string ChartSerieBoxPlotTitle;
        public static string ChartSerieBoxPlotDescription;
        public static string ChartSerieBoxPlotFooterDescription;
        /// <summary>
        /// The bubble footer states two Y values per point; the second value sets the size of the
        /// bubble.
        /// </summary>
        public static string ChartSerieBubbleTitle;
        public static string ChartSerieBubbleDescription;
        public static string ChartSerieBubbleFooterDescription;
        /// <summary>
        /// The candlestick footer spells out four Y values per point in the order high, low, open,
        /// close.
        /// </summary>
        public static string ChartSerieCandlestickTitle;
        public static string ChartSerieCandlestickDescription;
        public static string ChartSerieCandlestickFooterDescription;
        public static string ChartSerieColumnTitle;
        public static string ChartSerieColumnDescription;
        public static string ChartSerieColumnFooterDescription;
        public static string ChartSerieDoughnutTitle;
        public static string ChartSerieDoughnutDescription;
        public static string ChartSerieDoughnutFooterDescription;
        /// <summary>
        /// The error bar footer names three Y values per point: the center value first, then the
        /// lower and upper error values.
        /// </summary>
        public static string ChartSerieErrorBarTitle;
        public static string ChartSerieErrorBarDescription;
        public static string ChartSerieErrorBarFooterDescription;
        public static string ChartSerieFastLineTitle;
        public static string ChartSerieFastLineDescription;
        public static string ChartSerieFastLineFooterDescription;
        public static string ChartSerieFastPointTitle;
        public static string ChartSerieFastPointDescription;
        public static string ChartSerieFastPointFooterDescription;
        public static string ChartSerieFunnelTitle;
        public static string ChartSerieFunnelDescription;
        public static string ChartSerieFunnelFooterDescription;
        /// <summary>
        /// Streamline funnel, like funnel, pie and pyramid, uses the one-series footer in both
        /// languages.
        /// </summary>
        public static string ChartSerieStreamFunnelTitle;
        public static string ChartSerieStreamFunnelDescription;
        public static string ChartSerieStreamFunnelFooterDescription;
        public static string ChartSerieKagiTitle;
        public static string ChartSerieKagiDescription;
        public static string ChartSerieKagiFooterDescription;
        public static string ChartSerieLineTitle;
        public static string ChartSerieLineDescription;
        public static string ChartSerieLineFooterDescription;
        public static string ChartSeriePieTitle;
        public static string ChartSeriePieDescription;
        public static string ChartSeriePieFooterDescription;
        public static string ChartSeriePointTitle;
        public static string ChartSeriePointDescription;
        public static string ChartSeriePointFooterDescription;
        /// <summary>
        /// The point and figure footer names two Y values per point, with the high price first and
        /// the low price second.
        /// </summary>
        public static string ChartSeriePointAndFigureTitle;
        public static string ChartSeriePointAndFigureDescription;
        public static string ChartSeriePointAndFigureFooterDescription;
        public static string ChartSeriePolarTitle;
        public static string ChartSeriePolarDescription;
        public static string ChartSeriePolarFooterDescription;
        public static string ChartSeriePyramidTitle;
        public static string ChartSeriePyramidDescription;
        public static string ChartSeriePyramidFooterDescription;
        public static string ChartSerieRadarTitle;
        public static string ChartSerieRadarDescription;
        public static string ChartSerieRadarFooterDescription;
        public static string ChartSerieRangeTitle;
        public static string ChartSerieRangeDescription;
        public static string ChartSerieRangeFooterDescription;
        public static string ChartSerieRangeAreaTitle;
        public static string ChartSerieRangeAreaDescription;
        public static string ChartSerieRangeAreaFooterDescription;
        public static string ChartSerieRangeBarTitle;
        public static string ChartSerieRangeBarDescription;
        public static string ChartSerieRangeBarFooterDescription;
        public static string ChartSerieRangeColumnTitle;
        public static string ChartSerieRangeColumnDescription;
        public static string ChartSerieRangeColumnFooterDescription;
        public static string ChartSerieRenkoTitle;
        public static string ChartSerieRenkoDescription;
        public static string ChartSerieRenkoFooterDescription;
        public static string ChartSerieSplineTitle;
        public static string ChartSerieSplineDescription;
        public static string ChartSerieSplineFooterDescription;
        public static string ChartSerieSplineAreaTitle;
        public static string ChartSerieSplineAreaDescription;
        public static string ChartSerieSplineAreaFooterDescription;
        public static string ChartSerieSplineRangeTitle;
        public static string ChartSerieSplineRangeDescription;
        public static string ChartSerieSplineRangeFooterDescription;
        public static string ChartSerieStackedAreaTitle;
        public static string ChartSerieStackedAreaDescription;
        public static string ChartSerieStackedAreaFooterDescription;
        public static string ChartSerieStackedBarTitle;
        public static string ChartSerieStackedBarDescription;
        public static string ChartSerieStackedBarFooterDescription;
        public static string ChartSerieStackedColumnTitle;
        public static string ChartSerieStackedColumnDescription;
        public static string ChartSerieStackedColumnFooterDescription;
        public static string ChartSerieStepLineTitle;
        public static string ChartSerieStepLineDescription;
        public static string ChartSerieStepLineFooterDescription;
        public static string ChartSerieStockTitle;
        public static string ChartSerieStockDescription;
        public static string ChartSerieStockFooterDescription;
        public static string ChartSerieThreeLineBreakTitle;
        public static string ChartSerieThreeLineBreakDescription;
        public static string ChartSerieThreeLineBreakFooterDescription;

        #endregion

        #endregion

        /// <summary>
        /// Loads the English texts and refreshes the shared tooltips. The string methods run first
        /// and InitBoxToolTips runs last, because InitBoxToolTips reads CloseBoxTitle,
        /// SendToBackTitle and the other fields at the moment it runs. If it ran first, it would
        /// copy whatever language was loaded before, or null on the first call. Calling this after
        /// InitToolTipsGer switches the same tooltip instances back to English without replacing
        /// them.
        /// </summary>
        public static void InitToolTipsEng()
        {
            // The six string methods write disjoint sets of fields, so their order among
            // themselves does not change the result; only InitBoxToolTips has to come after them.
            InitMultToolTipsEng();
            InitMathResultTableEng();
            InitProgramBoxRibbonEng();
            InitAddInsImageEng();
            InitChartSeriesEng();
            InitBoxToolTipsEng();
            InitBoxToolTips();
        }

        /// <summary>
        /// German counterpart with the same order: the six string methods first, then
        /// InitBoxToolTips to push the new texts into the shared tooltip instances. Calling it
        /// after InitToolTipsEng replaces the English texts on the same objects.
        /// </summary>
        public static void InitToolTipsGer()
        {
            InitMultToolTipsGer();
            InitMathResultTableGer();
            InitProgramBoxRibbonGer();
            InitAddInsImageGer();
            InitChartsSeriesGer();
            InitBoxToolTipsGer();
            InitBoxToolTips();
        }

        #region "One Tooltip, different usage"
        /// <summary>
        /// This declaration allows sharing one type of tooltips within multiple elements
        /// </summary>
        public static RedToolTip BoxCloseToolTip = new RedToolTip();
        /// <summary>
        /// Shared tooltip instances, created once when the class's static fields are initialized,
        /// before any Init method body runs. Elements can reference them early. A later
        /// InitBoxToolTips call changes Title, Description and styling on these same objects, so
        /// every element holding one sees the new language. As WPF objects, they belong to the
        /// dispatcher thread that first touches this class, and the Init methods have to run on
        /// that thread to change their properties.
        /// </summary>
        public static RibbonToolTip BoxHideToolbarToolTip = new RibbonToolTip();
        public static RibbonToolTip BoxSendToBackToolTip = new RibbonToolTip();
        public static RibbonToolTip BoxBringToFrontToolTip = new RibbonToolTip();
        public static RibbonToolTip BoxAnchorToolTip = new RibbonToolTip();
        public static RibbonToolTip ImageOriginalSizeToolTip = new RibbonToolTip();
        public static RibbonToolTip ImageMaintainRatioToolTip = new RibbonToolTip();
        public static RibbonToolTip ImageCopyToolTip = new RibbonToolTip();
        public static RibbonToolTip ProgramSaveToolTip = new RibbonToolTip();
        public static RibbonToolTip ProgramSaveAsToolTip = new RibbonToolTip();
        public static RibbonToolTip ProgramPrintToolTip = new RibbonToolTip();
        public static RibbonToolTip SliderReferenceToolTip = new RibbonToolTip();
        public static RibbonToolTip SliderSelectionToolTip = new RibbonToolTip();
        public static RibbonToolTip SliderAutocalcToolTip = new RibbonToolTip();
        #endregion

        #region "Init"

        /// <summary>
        /// Copies the current string fields into the shared tooltip objects and styles them. It
        /// holds no language of its own, so it only gives a useful result after a language method
        /// has filled the fields, which is why InitToolTipsEng and InitToolTipsGer call it last.
        /// Each further call overwrites Title and Description and assigns fresh brushes, so
        /// repeated calls with the same strings give the same visible result.
        /// </summary>
        public static void InitBoxToolTips()
        {
            // The close tooltip gets its text here but is not passed to SetBorder, so none of the
            // border or colour settings from that method are applied to it.
            BoxCloseToolTip.Title = CloseBoxTitle;
            BoxCloseToolTip.Description = CloseBoxDescription;

            // Each RibbonToolTip gets its text before SetBorder. The two steps touch different
            // properties, so swapping them would not change the result.
            BoxSendToBackToolTip.Title = SendToBackTitle;
            BoxSendToBackToolTip.Description = SendToBackDescription;
            SetBorder(BoxSendToBackToolTip);

            BoxBringToFrontToolTip.Title = BringToFrontTitle;
            BoxBringToFrontToolTip.Description = BringToFrontDescription;
            SetBorder(BoxBringToFrontToolTip);

            BoxAnchorToolTip.Title = "";
            BoxAnchorToolTip.Description = "";
            SetBorder(BoxAnchorToolTip);


            // The image tooltips follow the same pattern: title, description, then the shared
            // styling from SetBorder.
            ImageOriginalSizeToolTip.Title = ImageOriginalSizeTitle;
            ImageOriginalSizeToolTip.Description = ImageOriginalSizeDescription;
            SetBorder(ImageOriginalSizeToolTip);

            ImageMaintainRatioToolTip.Title = ImageMaintainRatioTitle;
            ImageMaintainRatioToolTip.Description = ImageMaintainRatioDescription;
            SetBorder(ImageMaintainRatioToolTip);

            // ImageCopyToolTip receives the strings set by InitAddInsImageEng or
            // InitAddInsImageGer.
            ImageCopyToolTip.Title = ImageCopyTitle;
            ImageCopyToolTip.Description = ImageCopyDescription;
            SetBorder(ImageCopyToolTip);


            // The program tooltips take the strings written by the InitProgramBoxRibbon methods.
            ProgramSaveToolTip.Title = ProgramSaveTitle;
            ProgramSaveToolTip.Description = ProgramSaveDescription;
            SetBorder(ProgramSaveToolTip);

            ProgramSaveAsToolTip.Title = ProgramSaveAsTitle;
            ProgramSaveAsToolTip.Description = ProgramSaveAsDescription;
            SetBorder(ProgramSaveAsToolTip);

            ProgramPrintToolTip.Title = ProgramPrintTitle;
            ProgramPrintToolTip.Description = ProgramPrintDescription;
            RedToolTip.SetBorder(ProgramPrintToolTip);
        }


        /// <summary>
        /// Sets the border for all in-program tooltips
        /// </summary>
        public static void SetBorder(object rtt)
        {
            // Casts with as. A RibbonToolTip passes through to the typed overload below, while any
            // other object, or null, becomes null, and the first property assignment there throws
            // NullReferenceException. The calls in InitBoxToolTips pass RibbonToolTip-typed
            // fields, so the compiler binds them directly to the typed overload and this one is
            // not involved.
            SetBorder(rtt as RibbonToolTip);
        }

        /// <summary>
        /// Sets the border for all in-program tooltips
        /// </summary>
        public static void SetBorder(RibbonToolTip rtt)
        {
            // A uniform border of 1.0 device-independent pixel on all four sides.
            rtt.BorderThickness = new System.Windows.Thickness(1.0);
            // Light grey border, with red, green and blue all at 190. A new brush is created on
            // each call, so no border brush instance is shared between tooltips.
            rtt.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(190, 190, 190));
            // The background is taken from TelvoVio.MediaDye.ToolTipBackcolor rather than built
            // here, so whatever that value holds when SetBorder runs becomes the background of the
            // tooltip.
            rtt.Background = TelvoVio.MediaDye.ToolTipBackcolor;
            // Text in a darker grey, with each channel at 66, well below the border's 190.
            rtt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(66, 66, 66));
        }

        #endregion

        #region "English"

        /// <summary>
        /// Public, unlike the other English string methods, so the close-button texts can be
        /// reloaded on their own. A caller doing that still needs InitBoxToolTips afterwards for
        /// BoxCloseToolTip to show them.
        /// </summary>
        public static void InitBoxToolTipsEng()
        {
            // Close
            CloseBoxTitle = "Close";
            CloseBoxDescription = "Close this box";
        }


        /// <summary>
        /// Sets the English delete, send-to-back, bring-to-front and anchor texts for the box
        /// commands.
        /// </summary>
        private static void InitMultToolTipsEng()
        {
            // Close
            DeleteBoxTitle = "Close Box";
            DeleteBoxDescription = "Close the box.";

            SendToBackTitle = "Send to back";
            SendToBackDescription = "Sends the control to the back of the z-order.";

            // BringToFront
            BringToFrontTitle = "Bring in front";
            BringToFrontDescription = "Brings the control in front of the z-order.";

            AnchorTitle = "Anchor";
            AnchorDescription = "Connects or deletes the anchor with another box.";
        }

        /// <summary>
        /// English texts for the three math result buttons, each as a title and description pair.
        /// </summary>
        private static void InitMathResultTableEng()
        {
            mathNewFramButtonTitle = "New Fram";
            mathNewFrameButtonDescription = "To display a table in a separate window, put the cursor on the variable that you want to appear and click this button.";

            mathTableAxisButtonTitle = "Table axis";
            mathTableAxisButtonDescription = "Displays tables with column and row numbers.";

            mathResultBoxButtonTitle = "Result box";
            mathResultBoxButtonDescription = "Displays tables in separate boxes.";
        }

        /// <summary>
        /// English texts for the program box's save, save-as and print commands, later copied into
        /// the three Program tooltips.
        /// </summary>
        private static void InitProgramBoxRibbonEng()
        {
            ProgramSaveTitle = "Save";
            ProgramSaveDescription = "Save the active program document";

            ProgramSaveAsTitle = "Save as";
            ProgramSaveAsDescription = "Open the save as dialogue box to save the program document";

            ProgramPrintTitle = "Print";
            ProgramPrintDescription = "Open the printer dialogue box to send the program document to the printer";
        }

        /// <summary>
        /// English texts for the image copy command.
        /// </summary>
        private static void InitAddInsImageEng()
        {
            ImageCopyTitle = "Copy";
            ImageCopyDescription = "Copy image to clipboard";
        }

        /// <summary>
        /// English chart texts. The four shared footers are assigned first because the per-chart
        /// footer assignments below copy their current values. Strings are immutable and assigned
        /// by reference, so a chart footer keeps the text the shared field held at that moment.
        /// Later changes to the shared field do not reach it until this method runs again.
        /// </summary>
        private static void InitChartSeriesEng()
        {
            // A \n in these footers starts a new line in the displayed text. For example,
            // ChartSerieFooterDescription1Point2PlusSeries shows as two lines: the Y value count,
            // then the series count.
            ChartSerieFooterDescription1Point2PlusSeries = "One Y values per point.\nTwo or more series.";
            ChartSerieFooterDescription1Point1PlusSeries = "One Y values per point.\nOne or more series.";
            ChartSerieFooterDescription1Point1Series = "One Y values per point.\nOne series.";
            // The double \n leaves an empty line before the numbered list of the two Y values,
            // with high first and low second.
            ChartSerieFooterDescription2Point1PlusSeries = "One or more series.\nTwo Y values per point (see table below)\n\n1. High value.\n2. Low value.";

            ChartSerieStackedArea100Title = "100% Stacked Area Chart";
            ChartSerieStackedArea100Description = "Displays multiple series of data as stacked areas. The cumulative proportion of each stacked element is always 100% of the Y axis.";
            // The three 100% stacked types share the footer for one Y value per point and two or
            // more series.
            ChartSerieStackedArea100FooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStackedBar100Title = "100% Stacked Bar Chart";
            ChartSerieStackedBar100Description = "Displays multiple series of data as stacked bars. The cumulative proportion of each stacked element is always 100% of the Y axis.";
            ChartSerieStackedBar100FooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStackedColumn100Title = "100% Stacked Column Chart";
            ChartSerieStackedColumn100Description = "Displays multiple series of data as stacked columns. The cumulative proportion of each stacked element is always 100% of the Y axis.";
            ChartSerieStackedColumn100FooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieAreaTitle = "Area Chart";
            ChartSerieAreaDescription = "Emphasizes the degree of change over time and shows the relationship of the parts to a whole.";
            ChartSerieAreaFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieBarTitle = "Bar Chart";
            ChartSerieBarDescription = "Illustrates comparisons among individual items.";
            ChartSerieBarFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieBoxPlotTitle = "Box Plot Chart";
            ChartSerieBoxPlotDescription = "Consists of one or more box symbols that summarize the distribution of the data within one or more data sets.";
            // Box plot uses its own footer; the numbered list fixes the Y value order, so, for
            // example, value 3 is the lower box and value 6 is the median.
            ChartSerieBoxPlotFooterDescription = "One series only.\nSix or more Y values per point (see table below)\n\n1. Lower whisker\n2. Upper whisker\n3. Lower box\n4. Upper box\n5. Average and mean\n6. Median";

            ChartSerieBubbleTitle = "Bubble Chart";
            ChartSerieBubbleDescription = "A variation of the Point chart type, where the data points are replaced by bubbles of different sizes.";
            ChartSerieBubbleFooterDescription = "One or more series.\nTwo Y values per point (the second value defines the size of the shape).";

            ChartSerieCandlestickTitle = "Candlestick Chart";
            ChartSerieCandlestickDescription = "Used to display stock information using high, low, open and close values.";
            ChartSerieCandlestickFooterDescription = "One or more series.\nFour Y values per point (high, low, open and close, respectively).";

            ChartSerieColumnTitle = "Column Chart";
            ChartSerieColumnDescription = "Uses a sequence of columns to compare values across categories.";
            ChartSerieColumnFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieDoughnutTitle = "Doughnut Chart";
            ChartSerieDoughnutDescription = "Similar to the Pie chart type, except that it has a hole in the center.";
            ChartSerieDoughnutFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieErrorBarTitle = "Error Bar Chart";
            ChartSerieErrorBarDescription = "Consists of lines with markers that are used to display statistical information about the data displayed in a graph.";
            ChartSerieErrorBarFooterDescription = "One series.\nThree Y values per point (see table below)\n\n1. Center or average point value.\n2. Lower error value.\n3. Upper error value.";

            ChartSerieFastLineTitle = "FastLine Chart";
            ChartSerieFastLineDescription = "A variation of the Line chart that significantly reduces the drawing time of a series that contains a very large number of data points.";
            ChartSerieFastLineFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieFastPointTitle = "FastPoint Chart";
            ChartSerieFastPointDescription = "A variation of the Point chart type that significantly reduces the drawing time of a series that contains a very large number of data points.";
            ChartSerieFastPointFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieFunnelTitle = "Funnel Chart";
            ChartSerieFunnelDescription = "Displays in a funnel shape data that equals 100% when totaled.";
            ChartSerieFunnelFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieStreamFunnelTitle = "Streamline Funnel Chart";
            ChartSerieStreamFunnelDescription = "Displays in a funnel shape data in progressive order that equals 100% when totaled.";
            ChartSerieStreamFunnelFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieKagiTitle = "Kagi Chart";
            ChartSerieKagiDescription = "Displays a series of connecting vertical lines where the thickness and direction of the lines are dependent on the action of the price value.";
            ChartSerieKagiFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieLineTitle = "Comfort Line Chart";
            ChartSerieLineDescription = "Illustrates trends in data with the passing of time.";
            ChartSerieLineFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSeriePieTitle = "Pie Chart";
            ChartSeriePieDescription = "Shows how proportions of data, shown as pie-shaped pieces, contribute to the data as a whole.";
            ChartSeriePieFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSeriePointTitle = "Point Chart";
            ChartSeriePointDescription = "Uses points to represent data points.";
            ChartSeriePointFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSeriePointAndFigureTitle = "Point and Figure Chart";
            ChartSeriePointAndFigureDescription = "Disregards the passage of time and only displays changes in prices.";
            ChartSeriePointAndFigureFooterDescription = "One series.\nTwo Y values per point (see table below)\n\n1. High price value.\n2. Low price value.";

            ChartSeriePolarTitle = "Polar Chart";
            ChartSeriePolarDescription = "A circular graph on which data points are displayed using the angle, and the distance from the center point.";
            ChartSeriePolarFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSeriePyramidTitle = "Pyramid Chart";
            ChartSeriePyramidDescription = "Displays data that, when combined, equals 100%.";
            ChartSeriePyramidFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieRadarTitle = "Radar Chart";
            ChartSerieRadarDescription = "A circular chart that is used primarily as a data comparison tool.";
            ChartSerieRadarFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieRangeTitle = "Range Chart";
            ChartSerieRangeDescription = "Displays a range of data. The first series defines the bottom value";
            // Range and spline range reuse the two-Y-values footer, whose list puts the high value
            // first and the low value second.
            ChartSerieRangeFooterDescription = ChartSerieFooterDescription2Point1PlusSeries;

            ChartSerieRangeBarTitle = "Range Bar Chart";
            ChartSerieRangeBarDescription = "Displays separate events that have beginning and end values. The first series defines the left value";
            // Range bar, range column and range area use the footer for one Y value per point and
            // two or more series.
            ChartSerieRangeBarFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieRangeColumnTitle = "Range Column Chart";
            ChartSerieRangeColumnDescription = "Displays a range of data. The first series defines the bottom value";
            ChartSerieRangeColumnFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieRangeAreaTitle = "Range Area Chart";
            ChartSerieRangeAreaDescription = "Displays a range of data. The first series defines the bottom value";
            ChartSerieRangeAreaFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieRenkoTitle = "Renko Chart";
            ChartSerieRenkoDescription = "Displays a series of connecting vertical lines where the thickness and direction of the lines are dependent on the action of the price value.";
            ChartSerieRenkoFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieSplineTitle = "Spline Chart";
            ChartSerieSplineDescription = "A Line chart that plots a fitted curve through each data point in a series.";
            ChartSerieSplineFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieSplineAreaTitle = "Spline Area Chart";
            ChartSerieSplineAreaDescription = "An Area chart that plots a fitted curve through each data point in a series.";
            ChartSerieSplineAreaFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieSplineRangeTitle = "Spline Range Chart";
            ChartSerieSplineRangeDescription = "Displays a range of data. The first series defines the bottom value";
            ChartSerieSplineRangeFooterDescription = ChartSerieFooterDescription2Point1PlusSeries;

            ChartSerieStackedAreaTitle = "Stacked Area Chart";
            ChartSerieStackedAreaDescription = "An Area chart that stacks two or more data series on top of one another.";
            ChartSerieStackedAreaFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStackedBarTitle = "Stacked Bar Chart";
            ChartSerieStackedBarDescription = "Displays series of the same chart type as stacked bars.";
            ChartSerieStackedBarFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStackedColumnTitle = "Stacked Column Chart";
            ChartSerieStackedColumnDescription = "Used to compare the contribution of each value to a total across categories.";
            ChartSerieStackedColumnFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStepLineTitle = "Step Line Chart";
            ChartSerieStepLineDescription = "Similar to the Line chart type, but uses vertical and horizontal lines to connect the data points in a series forming a step-like progression.";
            ChartSerieStepLineFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStockTitle = "Stock Chart";
            ChartSerieStockDescription = "Displays significant stock price points including the open, close, high, and low price points.";
            // Stock has its own one-line footer instead of a shared one, listing the four values
            // as High, Low, Open, Close.
            ChartSerieStockFooterDescription = "One or more series, four Y values per point (High, Low, Open, Close).";

            ChartSerieThreeLineBreakTitle = "Three Line Break Chart";
            ChartSerieThreeLineBreakDescription = "Displays a series of vertical boxes, or lines, that reflect changes in price values.";
            ChartSerieThreeLineBreakFooterDescription = ChartSerieFooterDescription1Point1Series;

        }

        #endregion

        #region "German"

        /// <summary>
        /// German close-button texts: the title stays English and only the description is
        /// translated. Like its English counterpart, it is public.
        /// </summary>
        public static void InitBoxToolTipsGer()
        {
            // Close
            CloseBoxTitle = "Close";
            CloseBoxDescription = "Schließt die Box";
        }

        /// <summary>
        /// German texts for the box commands, with English titles and German descriptions.
        /// </summary>
        private static void InitMultToolTipsGer()
        {
            DeleteBoxTitle = "Close Box";
            DeleteBoxDescription = "Schließt die Box.";

            SendToBackTitle = "Send to back";
            SendToBackDescription = "Schiebt die Box in den Hintergrund.";

            // BringToFront
            BringToFrontTitle = "Bring to front";
            BringToFrontDescription = "Holt die Box in den Vordergrund.";

            AnchorTitle = "Anchor";
            AnchorDescription = "Verbindet oder löscht eine Verankerung mit einer anderen Box.";
        }
        /// <summary>
        /// German math button texts; the titles stay English and the descriptions are German.
        /// </summary>
        private static void InitMathResultTableGer()
        {
            mathNewFramButtonTitle = "New Frame";
            mathNewFrameButtonDescription = "Um eine Tabelle in einem seperaten Fenster anzuzeigen setzen Sie dazu den Cursor auf die Variable die angezeigt werden soll und klicken Sie diesen Button";

            mathTableAxisButtonTitle = "Table axis";
            mathTableAxisButtonDescription = "Tabellen werden mit Zeilen und Spalten-Nummerierung angezeigt";

            mathResultBoxButtonTitle = "Result box";
            mathResultBoxButtonDescription = "Tabellen werden in seperaten Box angezeigt";
        }

        /// <summary>
        /// German program box texts, with English titles and German descriptions, later copied into
        /// the three Program tooltips.
        /// </summary>
        private static void InitProgramBoxRibbonGer()
        {
            ProgramSaveTitle = "Save";
            ProgramSaveDescription = "Speichert den aktuellen Programm Text.";

            ProgramSaveAsTitle = "Save as";
            ProgramSaveAsDescription = "Öffnet die SaveAs Dialog Box zum Speichern des aktuellen Programm Text.";

            ProgramPrintTitle = "Print";
            ProgramPrintDescription = "Öffnet die Drucker Dialog Box und sendet den aktuellen Programm Text zum Drucker";
        }

        /// <summary>
        /// German text for the image copy command.
        /// </summary>
        private static void InitAddInsImageGer()
        {
            ImageCopyTitle = "Copy";
            ImageCopyDescription = "Kopiert das Bild zum Clipboard";
        }

        /// <summary>
        /// German chart texts, built the same way as InitChartSeriesEng. The shared footers come
        /// first, then one title, description and footer per chart type, with each footer copying
        /// the shared value current at that point.
        /// </summary>
        private static void InitChartsSeriesGer()
        {
            // The same four shared footers in German; the \n and \n\n line breaks sit in the same
            // places as in the English versions.
            ChartSerieFooterDescription1Point2PlusSeries = "Ein Y-Wert pro Punkt.\nZwei oder mehr Serien.";
            ChartSerieFooterDescription1Point1PlusSeries = "Ein Y-Wert pro Punkt.\nEine oder mehr Serien.";
            ChartSerieFooterDescription1Point1Series = "Ein Y-Wert pro Punkt.\nEine Serie.";
            ChartSerieFooterDescription2Point1PlusSeries = "Eine oder mehr Serien.\nZwei Y-Werte pro Punkt. (siehe Tabelle unten)\n\n1. Hoher Wert.\n2. Niedriger Wert.";

            // Most German titles combine the English chart name, a dash and the German name, for
            // example "Bar - Balkendiagramm".
            ChartSerieStackedArea100Title = "100% Stacked Area - Gestapeltes Flächendiagramm (100 %)";
            ChartSerieStackedArea100Description = "Zeigt mehrere Datenreihen als gestapelte Flächen. Der kumulierte Anteil jeder gestapelt Element ist immer 100 % der y-Achse";
            ChartSerieStackedArea100FooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStackedBar100Title = "100% Stacked Bar - Gestapeltes Balkendiagramm (100 %)";
            ChartSerieStackedBar100Description = "Zeigt mehrere Datenreihen als gestapelte Balken. Der kumulierte Anteil jeder gestapelt Element ist immer 100 % der y-Achse. ";
            ChartSerieStackedBar100FooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStackedColumn100Title = "100% Stacked Column - Gestapeltes Säulendiagramm (100 %)";
            ChartSerieStackedColumn100Description = "Zeigt mehrere Datenreihen als gestapelte Spalten. Der kumulierte Anteil jeder gestapelt Element ist immer 100 % der y-Achse. ";
            ChartSerieStackedColumn100FooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieAreaTitle = "Area - Flächendiagramm";
            ChartSerieAreaDescription = "Ein Flächendiagramm, das eine Kurve durch jeden Datenpunkt in einer Reihe zeichnet.";
            ChartSerieAreaFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieBarTitle = "Bar - Balkendiagramm";
            ChartSerieBarDescription = "Vergleiche zwischen einzelnen Elementen werden als Balken dargestellt.";
            ChartSerieBarFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieBoxPlotTitle = "Box Plot - Kastendiagramm";
            ChartSerieBoxPlotDescription = "Besteht aus einem oder mehreren Feld-Symbole, die die Verteilung der Daten in einem oder mehreren Datensätze zusammenfassen.";
            // The German box plot footer keeps the six-item numbered list and its order.
            ChartSerieBoxPlotFooterDescription = "Eine Serie. \nSechs oder mehrere Y-Werte pro Punkt (siehe Tabelle unten) \n\n1. Untere Überhang\n2. Obere Überhang\n3. Untere Box\n4. Obere box\n5. Durchschnittswert \n6. Mittelwert";

            ChartSerieBubbleTitle = "Bubble - Blasendiagramm";
            ChartSerieBubbleDescription = "Eine Variation des Punkt Diagrammtyps, die die Datenpunkte durch Blasen unterschiedlicher Größe ersetzt.";
            ChartSerieBubbleFooterDescription = "Eine oder mehrere Serien. \nZwei Y Werte pro Punkt (der zweite Wert definiert die Größe der Blase).";

            ChartSerieCandlestickTitle = "Candlestick - Kerzendiagramm";
            ChartSerieCandlestickDescription = "Zur Darstellung von Börseninformationen zu verwendet, zeigt höchsten und niedrigsten Wert, und öffnenden und schließenden Wert.";
            ChartSerieCandlestickFooterDescription = "Eine oder mehrere Serien.\nVier Y-Wert pro Punkt (hoch, niedrig, öffnen und schließen).";

            ChartSerieColumnTitle = "Column - Säulendiagramm";
            ChartSerieColumnDescription = "Verwendet eine Sequenz von Spalten zum Vergleichen von Werten in verschiedenen Kategorien.";
            ChartSerieColumnFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieDoughnutTitle = "Doughnut - Ringdiagramm";
            ChartSerieDoughnutDescription = "Ähnlich dem Kreisdiagrammtyp, außer dass es ein Loch in der Mitte hat.";
            ChartSerieDoughnutFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieErrorBarTitle = "Error Bar - Fehlerindikatorendiagramm";
            ChartSerieErrorBarDescription = "Besteht aus Zeilen mit Markierungen, die Anzeigen von statistischen Informationen über die Daten in einem Diagramm angezeigt.";
            ChartSerieErrorBarFooterDescription = "Eine Serie. \nDrei Y-Werte pro Punkt (siehe Tabelle unten) \n\n1. Mittel oder Durchschnitt Wert. \n2. Unterer Fehler Wert. \n3. Oberer Fehlerwert.";

            ChartSerieFastLineTitle = "FastLine - Einfaches Liniendiagramm";
            ChartSerieFastLineDescription = "Eine Variante des Liniendiagramms zum schnellen Zeichnen einer Reihe, die eine sehr große Anzahl Datenpunkte enthält.";
            ChartSerieFastLineFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieFastPointTitle = "FastPoint - Einfaches Punktdiagramm";
            ChartSerieFastPointDescription = "Eine Variante des Punktdiagramms zum schnellen zeichnen einer Reihe, die eine sehr große Anzahl Datenpunkte enthält.";
            ChartSerieFastPointFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieFunnelTitle = "Funnel - Trichterdiagramm";
            ChartSerieFunnelDescription = "Zeigt Daten in einem Trichterdiagram an desses gesammte Höhe 100% entspricht.";
            ChartSerieFunnelFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieStreamFunnelTitle = "Streamline Funnel - Trichterdiagramm";
            ChartSerieStreamFunnelDescription = "Zeigt Daten in einem Trichterdiagram in aufsteigender Folge an derren Maximum 100% entspricht.";
            ChartSerieStreamFunnelFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieKagiTitle = "Kagi - Kagi-Diagramm";
            ChartSerieKagiDescription = "Zeigt eine Reihe von Verbindungslinien, wo die Stärke und die Richtung der Linien von den Werten abhängig sind.";
            ChartSerieKagiFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieLineTitle = "Comfort Line - Liniendiagramm";
            ChartSerieLineDescription = "Zeigt Trends der Daten auf einer Zeitlinie.";
            ChartSerieLineFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSeriePieTitle = "Pie - Kreisdiagramm";
            ChartSeriePieDescription = "Zeigt die Proportionen von Daten, kreisförmig dargestellt als Teile des Ganzes.";
            ChartSeriePieFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSeriePointTitle = "Point - Punktdiagramm";
            ChartSeriePointDescription = "Verwendet Punkte zur Darstellung der Daten auf einer Zeitlinie.";
            ChartSeriePointFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSeriePointAndFigureTitle = "Point and Figure";
            ChartSeriePointAndFigureDescription = "Zeigt auf einer Zeitlinie die Änderungen der Preise.";
            ChartSeriePointAndFigureFooterDescription = "Eine Serie.\nZwei Y Werte per Datenpunkt (siehe Tabelle unten) \n\n1. Hohen Preis. \n2. Niedrigen Preis. ";

            ChartSeriePolarTitle = "Polar - Polardiagramm";
            ChartSeriePolarDescription = "Eine kreisförmige Grafik auf der die Datenpunkte angezeigt werden mithilfe der Winkel und der Entfernung vom Mittelpunkt aus.";
            ChartSeriePolarFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSeriePyramidTitle = "Pyramid - Pyramidendiagramm";
            ChartSeriePyramidDescription = "Zeigt Daten gestapelt als Pyramide an, die Gesammt Menge entspricht 100 %.";
            ChartSeriePyramidFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieRadarTitle = "Radar - Netzdiagramm";
            ChartSerieRadarDescription = "Ein Kreisdiagramm, das in erster Linie als Vergleich-Tool verwendet wird.";
            ChartSerieRadarFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieRangeTitle = "Range - Bereichsdiagramm";
            ChartSerieRangeDescription = "Zeigt eine Reihe von Daten als Bereich. Die erste Serie bestimmt den untersten Wert des Bereichs";
            ChartSerieRangeFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieRangeBarTitle = "Range Bar - Bereichsbalkendiagramm";
            ChartSerieRangeBarDescription = "Zeigt eine Reihe von Daten als Bereich. Die erste Serie bestimmt den linken Wert des Bereichs.";
            ChartSerieRangeBarFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieRangeColumnTitle = "Range Column - Bereichssäulendiagramm";
            ChartSerieRangeColumnDescription = "Zeigt eine Reihe von Daten als Bereich. Die erste Serie bestimmt den unteren Wert des Bereichs.";
            ChartSerieRangeColumnFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieRangeAreaTitle = "Range Area - Bereichs-Flächendiagramm";
            ChartSerieRangeAreaDescription = "Zeigt eine Reihe von Daten als Bereich. Die erste Serie bestimmt den unteren Wert des Bereichs.";
            ChartSerieRangeAreaFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieRenkoTitle = "Renko Diagramm";
            ChartSerieRenkoDescription = "Zeigt eine Reihe von vertikale Verbindungslinien, wo die Stärke und die Richtung der Linien von der Änderung der Werte abhängig sind.";
            ChartSerieRenkoFooterDescription = ChartSerieFooterDescription1Point1Series;

            ChartSerieSplineTitle = "Spline Diagramm";
            ChartSerieSplineDescription = "Ein Liniendiagramm, das eine angepassten Kurve durch jeden Datenpunkt in einer Reihe zeichnet.";
            ChartSerieSplineFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieSplineAreaTitle = "Spline Area - Splineflächendiagramm";
            ChartSerieSplineAreaDescription = "Ein Flächendiagramm, das eine angepassten Kurve durch jeden Datenpunkt in einer Reihe zeichnet.";
            ChartSerieSplineAreaFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieSplineRangeTitle = "Spline Range - Splinebereichsdiagramm";
            ChartSerieSplineRangeDescription = "Zeigt eine Reihe von Daten als Bereich.";
            ChartSerieSplineRangeFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStackedAreaTitle = "Stacked Area - Gestapeltes Flächendiagramm";
            ChartSerieStackedAreaDescription = "Ein Flächendiagramm, das zwei oder mehrere Datenreihen auf einander stapelt.";
            ChartSerieStackedAreaFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieStackedBarTitle = "Stacked Bar - Gestapeltes Balkendiagramm";
            ChartSerieStackedBarDescription = "Zeichnet Serie als gestapelte Balken.";
            ChartSerieStackedBarFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStackedColumnTitle = "Stacked Column - Gestapeltes Säulendiagramm";
            ChartSerieStackedColumnDescription = "Zeichnet Serie als gestapelte Säulen.";
            ChartSerieStackedColumnFooterDescription = ChartSerieFooterDescription1Point2PlusSeries;

            ChartSerieStepLineTitle = "Step Line - StepLine Diagramm";
            ChartSerieStepLineDescription = "Ähnlich wie die Linie Diagramm, aber verwendet nur vertikale und horizontale Linien zum Verbinden der Datenpunkte einer Reihe und bildet einen stufigen Verlauf.";
            ChartSerieStepLineFooterDescription = ChartSerieFooterDescription1Point1PlusSeries;

            ChartSerieStockTitle = "Stock - Kursdiagramm";
            ChartSerieStockDescription = "Zeigt  Aktienkurs als Daten Punkte einschließlich der öffnenden, schließenden, höchsten und niedrigsten Wert.";
            // German stock footer, giving four values per point in the order hoch, niedrig,
            // öffnen, schließen.
            ChartSerieStockFooterDescription = "Eine oder mehrere Serien.\nVier Y-Werte pro Daten Punkt (hoch, niedrig, öffnen, schließen)";

            ChartSerieThreeLineBreakTitle = "Three Line Break Diagramm";
            ChartSerieThreeLineBreakDescription = "Zeigt eine Reihe von vertikalen Feldern oder Linien, die Änderungen der Werte widerspiegeln.";
            ChartSerieThreeLineBreakFooterDescription = ChartSerieFooterDescription1Point1Series;

        }
        #endregion
    }
}
