using System.IO;

namespace pelranix.Fiscal
{
    /// <summary>
    /// Загрузка шаблонов фискального чека из config\FiscalTemplate.xml
    /// </summary>
    public class FiscalTemplateLoader
    {
        private const string FILE = @"config\FiscalTemplate.xml";

        public static bool IsTemplateExists
        {
            get { return File.Exists(XmlFile.PathOf(FILE)); }
        }

        public Fiscalization LoadTemplate()
        {
            return XmlFile.Load<Fiscalization>(FILE);
        }
    }
}
