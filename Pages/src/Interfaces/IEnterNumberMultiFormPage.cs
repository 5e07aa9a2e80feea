using System;
using pelranix;
using MultiForm.Model;

namespace Pages
{
    /// <summary>Страница ввода реквизитов по мультиформе</summary>
    public interface IEnterNumberMultiFormPage
    {
        void SetModel(MultiForm.Model.MultiForm model);
        Func<ValidationEventArgs, bool> onNeedValidation { get; set; }
        event Action<AutoCompleteFieldType, AutoCompleteData> onNeedAutoComplete;
    }
}
