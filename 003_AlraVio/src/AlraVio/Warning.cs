/*
 * Holds the single current warning string for the UI. Assigning a Warnings value to message looks
 * it up in the German or English table, chosen by MainWindow.ToolTipRegion, and sets text with a
 * localized prefix. Setting text keeps IsMessage in step, and ClearMsg assigns Nil and then forces
 * IsMessage off.
 */
using System.Collections.Generic;

namespace Alravio
{
    public static class Warning
    {
        /// <summary>
        /// Write-only: the table entry is found by comparing each item with the assigned value.
        /// </summary>
        public static Warnings message { set {
                if (MainWindow.ToolTipRegion == "German")
                {
                    WarnItem warnItem = textGer.Find(x => x.item.Equals(value));
                    text = "Warnung: "+ warnItem.text;
                }else
                {
                    WarnItem warnItem = textEng.Find(x => x.item.Equals(value));
                    text = "Warning: "+warnItem.text;
                }
            } }
        public static string text
        {
            get {return _text; }
            set
            {
                // IsMessage is true for any non-empty text, whether it was set directly or through
                // message with its prefix.
                IsMessage = value != "" ? true : false;
                _text = value;
            }
        }
        
        private static string _text = "";
        public static bool IsMessage { get; set; } = false;


        public static void ClearMsg()
        {
            message = Warnings.Nil;
            // IsMessage is reset explicitly after assigning message, because the text setter would
            // otherwise leave it true for the prefixed text.
            IsMessage = false;
        }

        /// <summary>
        /// Both tables list the same two warnings in the same order; a new warning needs an entry
        /// in each.
        /// </summary>
        private static List<WarnItem> InitEng()
        {
            List<WarnItem> result = new List<WarnItem> {
                new WarnItem { item = Warnings.RadMode, text = "The function \"Electric\" expect angle arguments in Radian (RAD)"},
                new WarnItem { item = Warnings.DegMode, text = "The \"Geometry\" function expect angle arguments in Degree (DEG)"}              
            };
            return result;
        }

        private static List<WarnItem> InitGer()
        {
            List<WarnItem> result = new List<WarnItem>
            {
                new WarnItem { item = Warnings.RadMode, text = "Die Funktion \"Electric\" erwartet Winkelangaben im Radiant Modus (RAD)"},
                new WarnItem { item = Warnings.DegMode, text = "Die \"Geometrie\" Funktion erwarten Winkelangaben im Winkel Modus (DEG)"}
            };
            return result;
        }

        /// <summary>
        /// These static field initializers run when the class is first used, so both tables exist
        /// before message is first assigned.
        /// </summary>
        private static List<WarnItem> textEng = InitEng();
        private static List<WarnItem> textGer = InitGer();
    }
}
