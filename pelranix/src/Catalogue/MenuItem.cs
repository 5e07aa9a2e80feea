using System.Collections.Generic;

namespace pelranix
{
    /// <summary>Пункт меню терминала: группа или провайдер</summary>
    public class MenuItem
    {
        internal readonly List<MenuItem> Children = new List<MenuItem>();

        /// <summary>Номер визуализации пункта (по нему пункт ищется в меню)</summary>
        public long VisualizationID { get; internal set; }

        public string Label { get; protected set; }

        /// <summary>Полный путь к картинке пункта</summary>
        public string Image { get; internal set; }

        /// <summary>Группа, в которой стоит пункт (у корневой группы null)</summary>
        public MenuItem Group { get; internal set; }

        public KeyBoardType Keyboard { get; protected set; }

        /// <summary>Перед оплатой нужна онлайн-проверка номера</summary>
        public bool NeedAuthorization { get; set; }

        /// <summary>Код услуги (у групп null)</summary>
        public string Service_Id { get; internal set; }

        public PaymentClientTypeProvider ProviderType { get; set; }

        /// <summary>Тема, для которой построено меню</summary>
        public Theme CurrentTheme { get; internal set; }

        internal int Priority { get; set; }

        /// <summary>Вид группы из профиля (Mobile, Bank, ...)</summary>
        internal string Kind { get; set; }

        internal MenuItem(long visualizationId, string label)
        {
            VisualizationID = visualizationId;
            Label = label;
        }

        public override string ToString()
        {
            return Label;
        }
    }

    /// <summary>Корневая группа меню</summary>
    public class RootGroupItem : MenuItem
    {
        internal RootGroupItem(long visualizationId, string label) : base(visualizationId, label) { }
    }

    /// <summary>Вложенная группа меню</summary>
    public class SubGroupItem : MenuItem
    {
        internal SubGroupItem(long visualizationId, string label) : base(visualizationId, label) { }
    }
}
