using System;
using System.IO;

namespace pelranix.ThirdButtonTemplate
{
    /// <summary>Шаблон третьей кнопки главного экрана: название и провайдеры, которые она открывает</summary>
    public class ThirdButtonTemplate
    {
        public string Name { get; set; }
        public string[] Providers { get; set; }
    }

    /// <summary>Шаблон третьей кнопки (config\ThirdButtonTemplate.xml), присылает сервер</summary>
    public class ThirdButtonTemplateManager
    {
        const string FileName = "config\\ThirdButtonTemplate.xml";
        static readonly ThirdButtonTemplateManager instance = new ThirdButtonTemplateManager();

        public static ThirdButtonTemplateManager Instance { get { return instance; } }

        /// <summary>Текущий шаблон; пустой, пока не загружен</summary>
        public ThirdButtonTemplate Template { get; private set; } = new ThirdButtonTemplate();

        public bool IsTemplateExists { get { return File.Exists(XmlFile.PathOf(FileName)); } }

        public void LoadTemplate()
        {
            try
            {
                Template = XmlFile.Load<ThirdButtonTemplate>(FileName);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Чтение шаблона третьей кнопки", ex);
            }
        }

        public void SaveTemplate(ThirdButtonTemplate template)
        {
            XmlFile.Save(FileName, template);
            Template = template;
        }
    }
}
