/*
 * Runs a music-library database refresh on a background thread and shows its progress in a popup.
 * StartUpdate stores the folder and starts a thread running UpdateDB, which collects songs through
 * FileConverter and passes them to AccessMusicProvider, both reporting progress through callbacks
 * that marshal text onto the UI thread. Show resets and reveals the panel, and the close button
 * appears once a final message is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using MusicTerminal;
using pelranix;

namespace Controls
{
	public partial class UpdateDBPopup : UserControl
	{
		/// <summary>
		/// Static, so updates started from different popup instances run one at a time.
		/// </summary>
		private static object syncObj = new object();

		/// <summary>
		/// Set on the calling thread before the worker starts and cleared by the worker at the very
		/// end, so StartUpdate calls made during a run are ignored.
		/// </summary>
		private bool isUpdateRun = false;
		private string path;
		private BassPlayer player;
        private AccessMusicProvider provider;

		public event Action<bool> UpdateEnded;

        public UpdateDBPopup()
		{
			InitializeComponent();
			player = BassPlayer.Instance;
            provider = new AccessMusicProvider();
		}

		public void StartUpdate(string path)
		{
			if (isUpdateRun == false)
			{
				// An empty path only shows a message: no thread starts, UpdateEnded is not raised
				// and the close button is not shown.
				if (string.IsNullOrEmpty(path))
				{
					SetText("Не задано расположение музыкальных файлов");
					return;
				}
				this.path = path;
				isUpdateRun = true;
				new System.Threading.Thread(UpdateDB).Start();
			}
		}

		private void UpdateDB()
		{
			lock (syncObj)
			{
				bool isSuccess = true;

				try
				{
					FileConverter fileConverter = new FileConverter(player);
					List<Song> songs = fileConverter.GetFiles(path, SetSearchFilesStatus);

					if (songs != null && songs.Count > 0)
					{
                        provider.UpdateSongs(songs, SetUpdateDBStatus);
                        
						Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
							{
								SetText("Обновление завершено");
								ShowCloseButton();
							})
						);
					}
					else
					{
						isSuccess = false;
						
						Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
							{
								SetText("В заданной директории нет музыкальных файлов или к ним ограничен доступ!");
								ShowCloseButton();
							})
						);
					}
				}
				catch (Exception ex)
				{
                    isSuccess = false;
                    Logs.AddToExceptionLog(ex);

					Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
							{
								SetText("Не удалось обновить базу данных");
								ShowCloseButton();
							})
					);
				}

				// Raised on the worker thread rather than through the Dispatcher, so handlers that
				// touch UI elements must marshal the calls themselves.
				if (UpdateEnded != null)
				{
					UpdateEnded(isSuccess);
				}

				isUpdateRun = false;
			}
		}

		private void SetSearchFilesStatus(int number)
		{
			this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
				{
					searchFilesStatusTB.Text = "Найдено файлов: " + number;
				})
			);
		}

		private void SetUpdateDBStatus(int status)
		{
			this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => 
				{
					updateDBStatusTB.Text = "Обновление базы: " + status + " %";
				})
			);
		}

		public void Show()
		{
			searchFilesStatusTB.Text = string.Empty;
			updateDBStatusTB.Text = string.Empty;
			resultStatusTB.Text = string.Empty;
			closeBtn.Visibility = System.Windows.Visibility.Hidden;
			messageGrid.Visibility = System.Windows.Visibility.Visible;
		}

		private void ShowCloseButton()
		{
			closeBtn.Visibility = System.Windows.Visibility.Visible;
		}

		private void SetText(string text)
		{
			resultStatusTB.Text = text;
		}
		
		private void CloseBtn_MouseDown(object sender, MouseButtonEventArgs e)
		{
			messageGrid.Visibility = System.Windows.Visibility.Hidden;
			closeBtn.Visibility = System.Windows.Visibility.Hidden;
		}
	}
}
