namespace windows.EncashmentsCoin
{
  using System;

  using ClientServer;


  /// <summary>
  /// Хранит информацию о колличестве монет каждого номинала .
  /// Содержит методы  для работы с этими монетами.
  /// </summary>
  [Serializable]
  public class EncashmentCoinTerminal
  {
    /// <summary>
    /// Код страны
    /// </summary>
    private Country country;
    
    /// <summary>
    /// Количество монет 1-ого номинала в терминале
    /// </summary>
    public uint Nominal1 { get; private set; }

    /// <summary>
    /// Количество монет 2-ого номинала в терминале
    /// </summary>
    public uint Nominal2 { get; private set; }

    /// <summary>
    /// Количество монет 3-ого номинала в терминале
    /// </summary>
    public uint Nominal3 { get; private set; }

    /// <summary>
    /// Количество монет 4-ого номинала в терминале
    /// </summary>
    public uint Nominal4 { get; private set; }

    public DateTime? EncashmentDate { get; set; }

    public String Sign { get; set; }

    /// <summary>
    /// Starts false, so a new collection counts as not yet sent to the server.
    /// </summary>
    public Boolean IsRegisteredOnServer { get; set; } = false;

	/// <summary>
	/// Конструктор
	/// </summary>
	/// <param name="country">Страна</param>
	public EncashmentCoinTerminal(Country country)
    {
      this.country = country;
    }

	/// <summary>
	/// Конструктор
	/// </summary>
	/// <param name="country">Страна</param>
	/// <param name="Nominal1">Количество монет 1-ого номинала</param>
	/// <param name="Nominal2">Количество монет 2-ого номинала</param>
	/// <param name="Nominal3">Количество монет 3-ого номинала</param>
	/// <param name="Nominal4">Количество монет 4-ого номинала</param>
	/// <param name="isRegisteredOnServer">Статус "Зарегистрирована на сервере"</param>
	/// <param name="encashmentDate">Дата инкассации</param>
	[Obsolete("Конструктор для загрузки устаревшего типа инкассаций (капитана). При добавлении нового номинала его НЕ НУЖНО модифицировать.")]
    public EncashmentCoinTerminal(Country country, uint Nominal1, uint Nominal2, uint Nominal3, uint Nominal4, Boolean isRegisteredOnServer, DateTime? encashmentDate)
    {
      this.country = country;
      this.Nominal1 = Nominal1;
      this.Nominal2 = Nominal2;
      this.Nominal3 = Nominal3;
      this.Nominal4 = Nominal4;
      this.IsRegisteredOnServer = isRegisteredOnServer;
      this.EncashmentDate = encashmentDate;
    }
    
    /// <summary>
    /// Добавление монет
    /// </summary>
    /// <param name="nominal">Номинал</param>
    public void AddMoney(uint nominal)
    {
      // Each country maps its four coin values to the same four counters. Any other value or
      // country is dropped without notice.
      if (country == Country.Belarus)
      {
        switch (nominal)
        {
          case 1:
            this.Nominal1++;
            break;

          case 2:
            this.Nominal2++;
            break;

          // For Belarus the 5 coin goes into the third counter and the 10 coin into the fourth, so
          // counter order follows coin value, not the coin number.
          case 5:
            this.Nominal3++;
            break;

          case 10:
            this.Nominal4++;
            break;
        }
      }
      else if (country == Country.Kazakhstan)
      {
        switch (nominal)
        {
          case 10:
            this.Nominal1++;
            break;

          case 20:
            this.Nominal2++;
            break;

          case 50:
            this.Nominal3++;
            break;

          case 100:
            this.Nominal4++;
            break;
        }
      }
    }

    /// <summary>
    /// Общая сумма всех монет
    /// </summary>
    public virtual uint TotalSumm
    {
      get
      {
        // Weights must match the mapping in AddMoney. For example, Belarus counts 3,1,2,1 give
        // 3+2+10+10 = 25.
        if (country == Country.Belarus)
        {
          // The arithmetic is unsigned and unchecked, so a very large count wraps around instead
          // of throwing.
          return Nominal1 + 2 * Nominal2 + 5 * Nominal3 + 10 * Nominal4;
        }
        else if (country == Country.Kazakhstan)
        {
          return 10 * Nominal1 + 20 * Nominal2 + 50 * Nominal3 + 100 * Nominal4;
        }
        // For any country besides Belarus and Kazakhstan the sum is 0, even if the counters are
        // not zero.
        return 0;
      }
    }

    /// <summary>
    /// Кол-во всех монет
    /// </summary>
    public virtual Int32 TotalCount
    {
      get
      {
        // The uint sum is cast to Int32; a total above Int32.MaxValue turns negative.
        return (Int32)(Nominal1 + Nominal2 + Nominal3 + Nominal4);
      }
    }

    /// <summary>
    /// Изменение инкассацию на данные источника 
    /// </summary>
    /// <param name="source">источник</param>
    public void Fill(EncashmentCoinTerminal source)
    {
      // The country and Sign are not copied, so this object keeps its own country and weights the
      // copied counts with it.
      this.Nominal1 = source.Nominal1;
      this.Nominal2 = source.Nominal2;
      this.Nominal3 = source.Nominal3;
      this.Nominal4 = source.Nominal4;
      this.IsRegisteredOnServer = source.IsRegisteredOnServer;
      this.EncashmentDate = source.EncashmentDate;
    }
	}
}
