using System.Collections.Generic;

namespace Pages
{
    /// <summary>Страница проверки номера туроператора</summary>
    public interface ICheckNumberTourPage
    {
        void SetResultAuthorization(bool isChecked, bool result, int amount, decimal debt, Dictionary<string, string> otherDebtFields, string message);
    }
}
