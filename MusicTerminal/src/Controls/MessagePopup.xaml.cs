/*
 * Shows a message popup, either on its own or with yes and no buttons, animated by the storyboard
 * resource "messageStoryboard" on messageGrid. Both Show overloads set the text and start that
 * storyboard unless it is already running. Hide, and any click on the grid, jump the storyboard to
 * its fill. A button press raises Pressed with the result and the context string saved by the last
 * Show, then hides the popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Controls
{    
    public partial class MessagePopup : UserControl
    {
        /// <summary>
        /// Backing delegate for Pressed. It is null until a handler is added, so callers check it
        /// before invoking.
        /// </summary>
        event Action<MessagePopupResult, string> pressedHandlers;        
        /// <summary>
        /// Context from the last three-argument Show call, passed back unchanged to Pressed
        /// handlers so a caller that reuses the popup can tell which question was answered.
        /// </summary>
        string contextMessage;
        public MessagePopup()
        {
            InitializeComponent();
        }
        public event Action<MessagePopupResult, string> Pressed
        {
            add { pressedHandlers += value; }
            remove { pressedHandlers -= value; }
        }

        /**
         * Show message popup
         * @param       string      message
         * @param       string      context
         * @param       button      buttons to show
        */
        public void Show(string message, string contextMessage, MessagePopupButtons button, string yesText = "Да", string noText = "Нет")
        {            
            this.contextMessage = contextMessage;
            // Only YesNo changes the buttons here; for other values they keep the visibility left
            // by the previous call.
            if (button == MessagePopupButtons.YesNo)
            {
                yesBtn.Visibility = Visibility.Visible;
                noBtn.Visibility = Visibility.Visible;
                yesBtn.Content = yesText;
                noBtn.Content = noText;
            }
            messageTB.Text = message;                        
            var story = messageGrid.FindResource("messageStoryboard") as System.Windows.Media.Animation.BeginStoryboard;
            var story1 = story.Storyboard;
            try
            {   
                // Starting only when the storyboard is not Active keeps a second Show from
                // restarting an animation that is already running.
                if (story1.GetCurrentState(messageGrid) != System.Windows.Media.Animation.ClockState.Active)
                {
                    // Passing true begins the storyboard as controllable, which SkipToFill in Hide
                    // needs in order to act on this same element.
                    story1.Begin(messageGrid, true);
                }
            }
            catch
            {
                // If the state query throws, the storyboard is started anyway so the message still
                // appears.
                story1.Begin(messageGrid, true);
            }
        }

        /**
        * MessagePopup just for show
        * @param        string      message
        */ 
        public void Show(string message)
        {
            yesBtn.Visibility = Visibility.Hidden;
            noBtn.Visibility = Visibility.Hidden;
            messageTB.Text = message;
            var story = messageGrid.FindResource("messageStoryboard") as System.Windows.Media.Animation.BeginStoryboard;
            var story1 = story.Storyboard;
            try
            {
                if (story1.GetCurrentState(messageGrid) != System.Windows.Media.Animation.ClockState.Active)
                {
                    story1.Begin(messageGrid, true);
                }
            }
            catch
            {
                story1.Begin(messageGrid, true);
            }
        }

        private void messageGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Hide();
        }
        public void Hide()
        {
            try
            {
                var story = messageGrid.FindResource("messageStoryboard") as System.Windows.Media.Animation.BeginStoryboard;
                var story1 = story.Storyboard;
                // Errors are swallowed, so Hide does nothing harmful when the resource is missing
                // or the storyboard was never begun.
                story1.SkipToFill(messageGrid);
            }
            catch { }
        }

        private void YesNoBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any sender other than yesBtn, noBtn included, counts as No.
            if (sender == yesBtn)
            {
                if (pressedHandlers != null)
                {
                    pressedHandlers(MessagePopupResult.Yes, contextMessage);
                }
            }
            else
            {
                if (pressedHandlers != null)
                {
                    pressedHandlers(MessagePopupResult.No, contextMessage);
                }
            }
            // Handlers run before the popup hides, and the popup hides whether or not any handlers
            // are attached.
            Hide();
        }
    }
}
