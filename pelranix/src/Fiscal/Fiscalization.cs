using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace pelranix.Fiscal
{
    /// <summary>
    /// Шаблоны чека для принтеров и общий набор пользовательских символов
    /// (файл config\FiscalTemplate.xml, см. FiscalTemplateLoader)
    /// </summary>
    public class Fiscalization
    {
        public FiscalSymbols Symbols { get; set; } = new FiscalSymbols();

        [XmlArrayItem("Template")]
        public List<FiscalTemplate> Templates { get; set; }

        /// <summary>
        /// Шаблон для принтера по имени; null, если такого нет
        /// </summary>
        public FiscalTemplate GetTemplateByName(string name)
        {
            return Templates == null ? null : Templates.FirstOrDefault(t => t.Name == name);
        }
    }

    public class FiscalSymbols
    {
        [XmlElement("SpecialChar")]
        public List<SpecialChar> SpecialChars { get; set; } = new List<SpecialChar>();
    }

    /// <summary>
    /// Пользовательский символ: 24 строки из '0'/'1' через перевод строки или пробел
    /// </summary>
    public class SpecialChar
    {
        [XmlAttribute]
        public int Code { get; set; }

        /// <summary>"Any" или имя шаблона принтера</summary>
        [XmlAttribute]
        public string PrinterType { get; set; }

        [XmlAttribute]
        public bool NotOffset { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Разметка чека одного принтера; Width - ширина строки в символах (0 - по умолчанию)
    /// </summary>
    public class FiscalTemplate
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int Width { get; set; }

        [XmlElement("Line")]
        public List<Line> Lines { get; set; } = new List<Line>();
    }

    /// <summary>
    /// Строка шаблона: выравнивание (left/right/center), шрифт (bold), двойная высота и ширина (double)
    /// </summary>
    public class Line
    {
        [XmlAttribute]
        public string Align { get; set; }

        [XmlAttribute]
        public string FontAttr { get; set; }

        [XmlAttribute]
        public string Height { get; set; }

        [XmlAttribute]
        public string Width { get; set; }

        [XmlElement("Item")]
        public List<Item> Items { get; set; }
    }

    /// <summary>
    /// Элемент строки: текст как есть, "$Имя" свойства FiscalContext, "$CHAR_CODE" с кодом в Value или "$SPACE"
    /// </summary>
    public class Item
    {
        [XmlAttribute]
        public string Text { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public string Format { get; set; }
    }
}
