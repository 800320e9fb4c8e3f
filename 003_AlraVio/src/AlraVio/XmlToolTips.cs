/*
 * Loads and saves tool tip texts by reflection on the public fields of ToolTips: each XML element
 * name picks a field, and the element's text becomes that field's value. WriteDefaultFile writes
 * every public string field out as such an element, so a file it produces can be read back by
 * ReadToolTips.
 */
using System;
using System.IO;
using System.Numerics;
using System.Reflection;
using System.Xml;

namespace AlraVio
{
    public static class XmlToolTips
    {
        public static string ToolTipPath = "Tools/Tips/";
        public static string defaultFile = "default";

        public static void ReadToolTips(string fileName)
        {
            string currentName = "";
            string fileOXN = fileName + ".xml";

            FileStream inputFile = new FileStream(ToolTipPath + "\\" + fileOXN, FileMode.Open);
            try
            {

            // Fields are reset before reading, so any field the file does not name keeps the value
            // InitToolTipsEng gives it rather than one from an earlier file.
            ToolTips.InitToolTipsEng();

            XmlTextReader reader = new XmlTextReader(inputFile);
            reader.XmlResolver = null;
            int intelementnum = 0;
            while (reader.Read())
            {
                intelementnum++;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // The latest element name is kept until its text node arrives; for an
                        // element Name holding text t, UpdateData("Name", t) runs.
                        currentName = reader.Name;
                        break;
                    case XmlNodeType.Text:
                        UpdateData(currentName, reader.Value);
                        break;
                    case XmlNodeType.EndElement:
                        break;
                }
            }
            }
            finally
            {
                inputFile.Close();
            }
        }

        public static void UpdateData(string name, string text)
        {
            // Group elements, and names with no public field of that exact, case-sensitive name,
            // are skipped without error.
            if (name == "Group") return;
            FieldInfo fInfo = typeof(ToolTips).GetField(name);

            if (fInfo != null)
            {
                fInfo.SetValue(name, text);
            }
        }

        public static void WriteDefaultFile()
        {
            if (!System.IO.Directory.Exists(ToolTipPath))
            {
                System.IO.Directory.CreateDirectory(ToolTipPath);
            }

            XmlWriter writer = new XmlTextWriter(ToolTipPath + defaultFile + ".xml", null);
            writer.WriteStartDocument();

            writer.WriteWhitespace("\n");
            writer.WriteStartElement("Default", "English");

            FieldInfo[] fieldinfo = typeof(ToolTips).GetFields();

            foreach (FieldInfo f in fieldinfo)
            {
                if(f.FieldType.Name == "String")
                {
                    FieldInfo fInfo = typeof(ToolTips).GetField(f.Name);
                    writer.WriteWhitespace("\n    ");
                    writer.WriteElementString(f.Name, (string)fInfo.GetValue(f.Name));
                }
            }

            writer.WriteWhitespace("\n");
            writer.WriteEndElement();
            writer.WriteWhitespace("\n");

            writer.WriteEndDocument();
            writer.Close();
        }
    }
}
