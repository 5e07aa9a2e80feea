using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using System.ServiceModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.Windows.Controls;
using MusicTerminal;
using System.Windows.Interop;
using System.Security.Principal;
using System.Management;
using System.Management.Instrumentation;

namespace Integrator
{
    public partial class App : System.Windows.Application, IDisposable
    {
    #region Свойства
        public string CurrentServerForMainForm
        {
            get
            {
                return proxyBuilder.Adress;
            }
        }
    #endregion

    #region Методы для работы с экраном
        /// <summary> Метод для выключения/включения дисплея по расписанию </summary>
        /// <param name="mode">Операция, с экраном</param>
        private void Turn(pelranix.ServiceFunctions.DispalyMode mode)
        {
            IntPtr handle = IntPtr.Zero;
            //3. Логика, выключение/включение
            switch (mode)
            {
                case pelranix.ServiceFunctions.DispalyMode.Shutdown:
                    {
                        // Status 60 marks the monitor as off; checking it first makes a repeated
                        // Shutdown call do nothing, so the log entry and SetDisplayMode run once
                        // per off period.
                        if (!pelranix.TerminalStatus.InStatus(60))
                        {
                            // The window handle has to be read on the UI thread, so it is fetched
                            // through Dispatcher.Invoke; this method may run from a timer thread.
                            this.Dispatcher.Invoke(() => { handle = new WindowInteropHelper(nWin).Handle; });
                            pelranix.ServiceFunctions.SetDisplayMode(handle, pelranix.ServiceFunctions.DispalyMode.Shutdown);
                            pelranix.Logs.AddMessageToLog("Монитор терминала выключен по расписанию");
                            // The status is set only after the display call, so the Auto branch
                            // sees it and can turn the monitor back on.
                            pelranix.TerminalStatus.AddStatus(60);
                        }
                        break;
                    }
                case pelranix.ServiceFunctions.DispalyMode.Auto:
                    {
                        // Auto acts only when status 60 is set, so turning the monitor on never
                        // happens unless this code turned it off.
                        if (pelranix.TerminalStatus.InStatus(60))
                        {
                            this.Dispatcher.Invoke(() => { handle = new WindowInteropHelper(nWin).Handle; });
                            pelranix.ServiceFunctions.SetDisplayMode(handle, pelranix.ServiceFunctions.DispalyMode.Auto);
                            pelranix.Logs.AddMessageToLog("Монитор терминала включен по расписанию");
                            // Clearing status 60 lets the next scheduled Shutdown run again.
                            pelranix.TerminalStatus.ClearStatus(60);
                        }
                        break;
                    }
            }
        }
    #endregion

    #region Методы для работы с заблокированными провайдерами
        /// <summary>
        /// Загрузка списка заблокированных провайдеров
        /// </summary>
        private void loadBanProviders()
        {
            TextReader tr = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                // Читаем список заблокированных провайдеров
                tr = new StreamReader(Environment.CurrentDirectory + "\\config\\banproviders.xml");

                // On a missing or malformed file the exception is swallowed and banproviders keeps
                // its previous value.
                this.banproviders = (List<string>)serializer.Deserialize(tr);
            }
            catch
            {

            }
            finally
            {
                // The reader is closed in finally so the config file is not left locked after a
                // failed read.
                if (tr != null)
                    tr.Close();
            }
        }

        /// <summary>
        /// Сохранение списка заблокированных провайдеров
        /// </summary>
        private void saveBanProviders()
        {
            // Any write failure is swallowed, so the file on disk can remain in its old state.
            TextWriter tr = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                // Сохраняем список заблокированных провайдеров
                tr = new StreamWriter(Environment.CurrentDirectory + "\\config\\banproviders.xml");

                serializer.Serialize(tr, this.banproviders);
            }
            catch
            {
            }
            finally
            {
                if (tr != null)
                    tr.Close();
            }
        }
    #endregion


        // Вынесенное в отдельный метод содержимое конструктора приложения
        private void ConstructorBody()
        {
            // WaitFormProgressBarValue - значение в прогресс баре на форме ожидания
            WaitFormProgressBarValue = 20;
            //Создание обьектов
            Inicilize_Objects();
            // Progress values only increase, so the wait form's bar moves forward through 20, 40,
            // 50, 70, 90.
            WaitFormProgressBarValue = 40;
            //В новых потоках загружаем:
            // - защиту
            // - рекламу 
            // - купюры
            Create_Threads();
            WaitFormProgressBarValue = 50;
            //На основном потоке
            WaitFormProgressBarValue = 70;
            // - Драйвера всех устройств
            Find_Devices();
            // The pipe host and satellite link start after device discovery.
            WaitFormProgressBarValue = 90;
            //Именнованые пайпы для общения с приложеним с касс
            HostNetNamedPipe();
            //Запуск интерфейса связи
            StartSattelite();
        }
    }
}
