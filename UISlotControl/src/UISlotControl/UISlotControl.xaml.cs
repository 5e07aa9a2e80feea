/*
 * Drives a five-reel slot display in which each reel is a ScrollViewer holding a vertical strip of
 * symbol images, with sound effects and blinking win lines on top. Revolve hands a 15-letter
 * combination to a thread-pool worker. The worker loads the result into the first three images of
 * each strip and the previous result into the last three. It then scrolls every reel from the
 * bottom up to offset 0, playing a stop sound as each reel arrives. ShowLine blinks chosen line
 * shapes, built once by InitializeLines and kept in _lines, for up to four seconds or until
 * NoShowLines is set. Worker threads reach UI elements only through Dispatcher: offsets are read
 * synchronously through GetOffset and changes are queued with BeginInvoke.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace UISlotControl
{
    public partial class UISlotControl : UserControl, IUISlotControl, ISoundSlotControl
    {
        /// <summary>
        /// Cancellation flag for the line blinking: AsyncShowLine resets it to false when it starts
        /// and returns at its next check once something sets it to true, so a caller can cut the
        /// four-second blink short.
        /// </summary>
        public bool NoShowLines { get; set; }
        /// <summary>
        /// Re-evaluated on every read, so changing GLobalSlotsSettings.SlotsType takes effect on
        /// the next image load; any type not matched here falls through to the strawberry folder.
        /// The result ends with a backslash so a file name from GetImageName or GetRandomImage can
        /// be appended directly.
        /// </summary>
        private string PATH
        {
            get
            {
                if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Monkey)
                    return Environment.CurrentDirectory + "\\Rent\\Loto\\monkey\\";
                else if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.LuckyHaunter)
                    return Environment.CurrentDirectory + "\\Rent\\Loto\\haunter\\";
                else if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Toad)
                    return Environment.CurrentDirectory + "\\Rent\\Loto\\toad\\";
                else if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Resident)
                    return Environment.CurrentDirectory + "\\Rent\\Loto\\resident\\";
                else
                    return Environment.CurrentDirectory + "\\Rent\\Loto\\strawberry\\";

            }
        }
        /// <summary>
        /// Parent of the per-type image folders; Line.JPG is loaded from here, so it is shared by
        /// every slot type.
        /// </summary>
        private readonly string HALF_PATH = Environment.CurrentDirectory + "\\Rent\\Loto\\";
        /// <summary>
        /// Folder that PlaySound prefixes to every .wav name.
        /// </summary>
        private readonly string PATHSOUNDS = Environment.CurrentDirectory + "\\Rent\\Sounds\\Loto\\";
        private const int HEIGHT = 84;
        /// <summary>
        /// Used as index 12 into the combination, the first symbol of the fifth reel.
        /// </summary>
        private const int COUNT1 = 12;    
        /// <summary>
        /// Win-line shapes keyed by the names InitializeLines gives them; AsyncShowLine looks them
        /// up by those exact keys.
        /// </summary>
        private Dictionary<string, Shape> _lines = new Dictionary<string, Shape>();
        /// <summary>
        /// Keeps InitializeLines from adding the shapes to LinesLayer and _lines a second time,
        /// which would also make Dictionary.Add throw on the repeated keys.
        /// </summary>
        private bool _isInitLines = false;
        /// <summary>
        /// Target offsets for the five reels during a spin. They are captured on the worker thread
        /// and then stepped down by 100 and clamped inside dispatcher callbacks on the UI thread.
        /// </summary>
        private double vOffset1;
        private double vOffset2;
        private double vOffset3;
        private double vOffset4;
        private double vOffset5;

        /// <summary>
        /// Builds the initial strips with symbols a to i in order, then extra repeats. Reel 1 has
        /// 10 images, reel 2 has 12, reel 3 has 14, reel 4 has 16 and reel 5 has 18, so the lower
        /// reels have more strip to scroll through.
        /// </summary>
        public UISlotControl()
        {
            InitializeComponent();
            // Each reel rests at its bottom, the same position AsyncRevolve scrolls to before
            // every spin.
            sw1.ScrollToBottom();
            sw2.ScrollToBottom();
            sw3.ScrollToBottom();
            sw4.ScrollToBottom();
            sw5.ScrollToBottom();
            // All of these paths go through PATH, so the first strips use whatever slot type is
            // set when the control is constructed.
            sw1img1.Source = new BitmapImage(new Uri(PATH + GetImageName("a")));
            sw1img2.Source = new BitmapImage(new Uri(PATH + GetImageName("b")));
            sw1img3.Source = new BitmapImage(new Uri(PATH + GetImageName("c")));
            sw1img4.Source = new BitmapImage(new Uri(PATH + GetImageName("d")));
            sw1img5.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw1img6.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw1img7.Source = new BitmapImage(new Uri(PATH + GetImageName("g")));
            sw1img8.Source = new BitmapImage(new Uri(PATH + GetImageName("h")));
            sw1img9.Source = new BitmapImage(new Uri(PATH + GetImageName("i")));
            sw1img10.Source = new BitmapImage(new Uri(PATH + GetImageName("a")));

            sw2img1.Source = new BitmapImage(new Uri(PATH + GetImageName("a")));
            sw2img2.Source = new BitmapImage(new Uri(PATH + GetImageName("b")));
            sw2img3.Source = new BitmapImage(new Uri(PATH + GetImageName("c")));
            sw2img4.Source = new BitmapImage(new Uri(PATH + GetImageName("d")));
            sw2img5.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw2img6.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw2img7.Source = new BitmapImage(new Uri(PATH + GetImageName("g")));
            sw2img8.Source = new BitmapImage(new Uri(PATH + GetImageName("h")));
            sw2img9.Source = new BitmapImage(new Uri(PATH + GetImageName("i")));
            sw2img10.Source = new BitmapImage(new Uri(PATH + GetImageName("d")));
            sw2img11.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw2img12.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));

            sw3img1.Source = new BitmapImage(new Uri(PATH + GetImageName("a")));
            sw3img2.Source = new BitmapImage(new Uri(PATH + GetImageName("b")));
            sw3img3.Source = new BitmapImage(new Uri(PATH + GetImageName("c")));
            sw3img4.Source = new BitmapImage(new Uri(PATH + GetImageName("d")));
            sw3img5.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw3img6.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw3img7.Source = new BitmapImage(new Uri(PATH + GetImageName("g")));
            sw3img8.Source = new BitmapImage(new Uri(PATH + GetImageName("h")));
            sw3img9.Source = new BitmapImage(new Uri(PATH + GetImageName("i")));
            sw3img10.Source = new BitmapImage(new Uri(PATH + GetImageName("d")));
            sw3img11.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw3img12.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw3img13.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw3img14.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));

            sw4img1.Source = new BitmapImage(new Uri(PATH + GetImageName("a")));
            sw4img2.Source = new BitmapImage(new Uri(PATH + GetImageName("b")));
            sw4img3.Source = new BitmapImage(new Uri(PATH + GetImageName("c")));
            sw4img4.Source = new BitmapImage(new Uri(PATH + GetImageName("d")));
            sw4img5.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw4img6.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw4img7.Source = new BitmapImage(new Uri(PATH + GetImageName("g")));
            sw4img8.Source = new BitmapImage(new Uri(PATH + GetImageName("h")));
            sw4img9.Source = new BitmapImage(new Uri(PATH + GetImageName("i")));
            sw4img10.Source = new BitmapImage(new Uri(PATH + GetImageName("d")));
            sw4img11.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw4img12.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw4img13.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw4img14.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw4img15.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw4img16.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));

            sw5img1.Source = new BitmapImage(new Uri(PATH + GetImageName("a")));
            sw5img2.Source = new BitmapImage(new Uri(PATH + GetImageName("b")));
            sw5img3.Source = new BitmapImage(new Uri(PATH + GetImageName("c")));
            sw5img4.Source = new BitmapImage(new Uri(PATH + GetImageName("d")));
            sw5img5.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw5img6.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw5img7.Source = new BitmapImage(new Uri(PATH + GetImageName("g")));
            sw5img8.Source = new BitmapImage(new Uri(PATH + GetImageName("h")));
            sw5img9.Source = new BitmapImage(new Uri(PATH + GetImageName("i")));
            sw5img10.Source = new BitmapImage(new Uri(PATH + GetImageName("d")));
            sw5img11.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw5img12.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw5img13.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw5img14.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw5img13.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw5img14.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw5img15.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw5img16.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));
            sw5img17.Source = new BitmapImage(new Uri(PATH + GetImageName("e")));
            sw5img18.Source = new BitmapImage(new Uri(PATH + GetImageName("f")));

            // The six up images all show the same Line.JPG from the shared folder rather than from
            // the per-type folder.
            up1.Source = new BitmapImage(new Uri(HALF_PATH + "Line.JPG"));
            up2.Source = new BitmapImage(new Uri(HALF_PATH + "Line.JPG"));
            up3.Source = new BitmapImage(new Uri(HALF_PATH + "Line.JPG"));
            up4.Source = new BitmapImage(new Uri(HALF_PATH + "Line.JPG"));
            up5.Source = new BitmapImage(new Uri(HALF_PATH + "Line.JPG"));
            up6.Source = new BitmapImage(new Uri(HALF_PATH + "Line.JPG"));

            // Runs after InitializeComponent, because the shapes are added to LinesLayer, which
            // must already exist.
            InitializeLines();
        }

        public void PlayBet()
        {
            PlaySound("bet.wav");
        }

        public void PlayWin()
        {
            PlaySound("win.wav");
        }

        /// <summary>
        /// Only the counts 1, 3, 5, 7 and 9 have a sound; any other value plays nothing. These
        /// counts match the ends of the colour groups built in InitializeLines: blue 1–3, orange
        /// 4–5, green 6–7 and red 8–9.
        /// </summary>
        public void PlayLine(int lines)
        {
            if (lines == 1)
                PlaySound("line1.wav");
            if (lines == 3)
                PlaySound("line3.wav");
            if (lines == 5)
                PlaySound("line5.wav");
            if (lines == 7)
                PlaySound("line7.wav");
            if (lines == 9)
                PlaySound("line9.wav");
        }

        /// <summary>
        /// Blocks its caller until the whole spin has finished: BeginInvoke runs AsyncRevolve on
        /// the thread pool, and EndInvoke waits for it and rethrows any exception it raised. The
        /// combination must hold at least 15 characters, three per reel in reel order.
        /// </summary>
        public void Revolve(string combination)
        {
            Action<string> asyncR = AsyncRevolve;    
            IAsyncResult result = asyncR.BeginInvoke(combination, null, null);
            asyncR.EndInvoke(result);
        }

        /// <summary>
        /// Fire-and-forget: no EndInvoke is called, so this returns at once while AsyncShowLine
        /// blinks the lines in the background.
        /// </summary>
        public void ShowLine(List<int> lines)
        {
            Action<List<int>> asyncS = AsyncShowLine;    
            IAsyncResult result = asyncS.BeginInvoke(lines, null, null);
        }

        /// <summary>
        /// Runs off the UI thread. The order matters: reset to the bottom, wait until the reset is
        /// visible, load the symbols, capture the start offsets, then step the reels up until all
        /// five read 0. The local stop flags make sure each reel's stop sound plays once.
        /// </summary>
        private void AsyncRevolve(string combination)
        {
            var soundWasStarted = false;
            var sw1Stop = false;
            var sw2Stop = false;
            var sw3Stop = false;
            var sw4Stop = false;
            var sw5Stop = false;
            // Only queued here, so the offsets may still be 0 when this call returns, which is why
            // the wait loop below follows.
            Dispatcher.BeginInvoke(new ThreadStart(() => 
                                                           { 
                sw1.ScrollToBottom();
                sw2.ScrollToBottom();
                sw3.ScrollToBottom();
                sw4.ScrollToBottom();
                sw5.ScrollToBottom();
            }));
            
            // Spins until every reel reports a nonzero offset, meaning the queued ScrollToBottom
            // has run. Without this, the offsets captured below could be 0, and the all-zero check
            // in the main loop would return before any reel moved.
            while (GetOffset(sw1) == 0 || GetOffset(sw2) == 0 || GetOffset(sw3) == 0 
                || GetOffset(sw4) == 0 || GetOffset(sw5) == 0)
            { }
            // Queued onto the UI thread; the worker carries on to capture offsets without waiting
            // for these images to load.
            Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                // Characters 0–2 go to reel 1, 3–5 to reel 2, 6–8 to reel 3, 9–11 to reel 4 and
                // 12–14 to reel 5. The first three images of each strip are what shows at offset
                // 0, where every spin ends. A letter outside a to i gets an empty name from
                // GetImageName.
                sw1img1.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[0].ToString())));
                sw1img2.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[1].ToString())));
                sw1img3.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[2].ToString())));
                sw2img1.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[3].ToString())));
                sw2img2.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[4].ToString())));
                sw2img3.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[5].ToString())));
                sw3img1.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[6].ToString())));
                sw3img2.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[7].ToString())));
                sw3img3.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[8].ToString())));
                sw4img1.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[9].ToString())));
                sw4img2.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[10].ToString())));
                sw4img3.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[11].ToString())));
                sw5img1.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[COUNT1].ToString())));
                sw5img2.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[13].ToString())));
                sw5img3.Source = new BitmapImage(new Uri(PATH + GetImageName(combination[14].ToString())));
                // Skipped on the first spin, because the swi fields start empty. On later spins
                // the last three images of each strip get the previous result, so the reel starts
                // from the symbols it showed before.
                if(!string.IsNullOrEmpty(swi1_1))
                {
                    sw1img8.Source = new BitmapImage(new Uri(PATH + GetImageName(swi1_1)));
                    sw1img9.Source = new BitmapImage(new Uri(PATH + GetImageName(swi1_2)));
                    sw1img10.Source = new BitmapImage(new Uri(PATH + GetImageName(swi1_3)));
                    sw2img10.Source = new BitmapImage(new Uri(PATH + GetImageName(swi2_1)));
                    sw2img11.Source = new BitmapImage(new Uri(PATH + GetImageName(swi2_2)));
                    sw2img12.Source = new BitmapImage(new Uri(PATH + GetImageName(swi2_3)));
                    sw3img12.Source = new BitmapImage(new Uri(PATH + GetImageName(swi3_1)));
                    sw3img13.Source = new BitmapImage(new Uri(PATH + GetImageName(swi3_2)));
                    sw3img14.Source = new BitmapImage(new Uri(PATH + GetImageName(swi3_3)));
                    sw4img14.Source = new BitmapImage(new Uri(PATH + GetImageName(swi4_1)));
                    sw4img15.Source = new BitmapImage(new Uri(PATH + GetImageName(swi4_2)));
                    sw4img16.Source = new BitmapImage(new Uri(PATH + GetImageName(swi4_3)));
                    sw5img16.Source = new BitmapImage(new Uri(PATH + GetImageName(swi5_1)));
                    sw5img17.Source = new BitmapImage(new Uri(PATH + GetImageName(swi5_2)));
                    sw5img18.Source = new BitmapImage(new Uri(PATH + GetImageName(swi5_3)));
                }
                // Remembers this result for the next spin's bottom images; this must come after
                // the block above, which still needs the old values.
                swi1_1 = combination[0].ToString();
                swi1_2 = combination[1].ToString();
                swi1_3 = combination[2].ToString();
                swi2_1 = combination[3].ToString();
                swi2_2 = combination[4].ToString();
                swi2_3 = combination[5].ToString();
                swi3_1 = combination[6].ToString();
                swi3_2 = combination[7].ToString();
                swi3_3 = combination[8].ToString();
                swi4_1 = combination[9].ToString();
                swi4_2 = combination[10].ToString();
                swi4_3 = combination[11].ToString();
                swi5_1 = combination[COUNT1].ToString();
                swi5_2 = combination[13].ToString();
                swi5_3 = combination[14].ToString();
                // Fills the middle of each strip, between the result at the top and the previous
                // result at the bottom, with random symbols so each spin shows different filler.
                sw1img4.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw1img5.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw1img6.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw1img7.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw2img4.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw2img5.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw2img6.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw2img7.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw2img8.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw2img9.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw3img4.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw3img5.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw3img6.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw3img7.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw3img8.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw3img9.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw3img10.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw3img11.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw4img4.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw4img5.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw4img6.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw4img7.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw4img8.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw4img9.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw4img10.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw4img11.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw4img12.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw4img13.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img5.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img6.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img7.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img8.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img9.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img10.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img11.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img12.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img13.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img14.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img13.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img14.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
                sw5img15.Source = new BitmapImage(new Uri(PATH + GetRandomImage()));
            }));

            // Starting points for the step-down; a reel with a longer strip starts from a larger
            // offset.
            vOffset1 = GetOffset(sw1);
            vOffset2 = GetOffset(sw2);
            vOffset3 = GetOffset(sw3);
            vOffset4 = GetOffset(sw4);
            vOffset5 = GetOffset(sw5);

            // Each pass queues one 100-unit step for every reel and then sleeps 50 ms. Because all
            // reels move at the same rate, a reel with more strip reaches 0 later; for example, an
            // offset of 500 reaches 0 after five steps, about 250 ms plus dispatch time.
            while (true)
            {
                // Plays the rotation sound once, on the first pass.
                if (!soundWasStarted)
                {
                    soundWasStarted = true;
                    PlaySound("rotate.wav");
                }

                // Each GetOffset call waits on the UI thread, so these checks see offsets applied
                // by steps that have already run.
                if (GetOffset(sw1) == 0 && !sw1Stop)
                {
                    sw1Stop = true;                   
                    PlaySound("stop.wav");                    
                }

                if (GetOffset(sw2) == 0 && !sw2Stop)
                {
                    sw2Stop = true;                 
                    PlaySound("stop.wav");
                }

                if (GetOffset(sw3) == 0 && !sw3Stop)
                {
                    sw3Stop = true;                   
                    PlaySound("stop.wav");                    
                }

                if (GetOffset(sw4) == 0 && !sw4Stop)
                {
                    sw4Stop = true;                  
                    PlaySound("stop.wav");                  
                }

                if (GetOffset(sw5) == 0 && !sw5Stop)
                {
                    sw5Stop = true;                 
                    PlaySound("stop.wav");                    
                }

                // Ends the spin only when all five reels read exactly 0; the clamp in the step
                // callback guarantees each offset lands on 0 rather than below it.
                if (GetOffset(sw1) == 0 && GetOffset(sw2) == 0 && GetOffset(sw3) == 0 && GetOffset(sw4) == 0 && GetOffset(sw5) == 0)
                {
                    return;
                }

                // The step runs on the UI thread, and the vOffset fields are only changed there
                // once this loop has started.
                Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    sw1.ScrollToVerticalOffset(vOffset1);
                    sw2.ScrollToVerticalOffset(vOffset2);
                    sw3.ScrollToVerticalOffset(vOffset3);
                    sw4.ScrollToVerticalOffset(vOffset4);
                    sw5.ScrollToVerticalOffset(vOffset5);

                    // Steps of 100 units per 50 ms tick.
                    vOffset1 -= 100;
                    vOffset2 -= 100;
                    vOffset3 -= 100;
                    vOffset4 -= 100;
                    vOffset5 -= 100;

                    // Clamping at 0 keeps the target valid and makes the reel settle exactly on 0,
                    // which is the value the stop checks compare against.
                    if (vOffset1 < 0) vOffset1 = 0;
                    if (vOffset2 < 0) vOffset2 = 0;
                    if (vOffset3 < 0) vOffset3 = 0;
                    if (vOffset4 < 0) vOffset4 = 0;
                    if (vOffset5 < 0) vOffset5 = 0;
                }));

                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Maps the letters a to i onto 0.bmp to 8.bmp; for example "c" gives 2.bmp. Any other
        /// string, including an upper-case letter, returns an empty string, leaving the path as
        /// just the folder.
        /// </summary>
        private string GetImageName(string ch)
        {
            switch (ch)
            {
                case "a":
                    return "0.bmp";
                case "b":
                    return "1.bmp";
                case "c":
                    return "2.bmp";
                case "d":
                    return "3.bmp";
                case "e":
                    return "4.bmp";
                case "f":
                    return "5.bmp";
                case "g":
                    return "6.bmp";
                case "h":
                    return "7.bmp";
                case "i":
                    return "8.bmp";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Seeded from the millisecond part of the current time, a value from 0 to 999.
        /// </summary>
        private Random GlobalRandom = new Random(DateTime.Now.Millisecond);
        /// <summary>
        /// The swi fields hold the last combination passed to AsyncRevolve, three letters per reel.
        /// They are empty until the first spin, which is what the IsNullOrEmpty check in
        /// AsyncRevolve tests for.
        /// </summary>
        private string swi1_1 = string.Empty;
        private string swi1_2 = string.Empty;
        private string swi1_3 = string.Empty;
        private string swi2_1 = string.Empty;
        private string swi2_2 = string.Empty;
        private string swi2_3 = string.Empty;
        private string swi3_1 = string.Empty;
        private string swi3_2 = string.Empty;
        private string swi3_3 = string.Empty;
        private string swi4_1 = string.Empty;
        private string swi4_2 = string.Empty;
        private string swi4_3 = string.Empty;
        private string swi5_1 = string.Empty;
        private string swi5_2 = string.Empty;
        private string swi5_3 = string.Empty;

        /// <summary>
        /// Gives the same set of file names that GetImageName can produce.
        /// </summary>
        private string GetRandomImage()
        {
            // The upper bound of Next is exclusive, so this yields 0 to 8, from 0.bmp to 8.bmp.
            return GlobalRandom.Next(0, 9).ToString() + ".bmp";
        }

        /// <summary>
        /// Reads VerticalOffset on the UI thread through Dispatcher.Invoke, because WPF elements
        /// may only be accessed from the thread that owns them. The call blocks the worker until
        /// the UI thread answers.
        /// </summary>
        private double GetOffset(ScrollViewer sw)
        {
            return (double)Dispatcher.Invoke(new Func<double>(() => sw.VerticalOffset));
        }

        /// <summary>
        /// Any exception from setting up or starting the player is swallowed, so a missing or
        /// unreadable sound file leaves the game silent instead of breaking a spin.
        /// </summary>
        private void PlaySound(string name)
        {
            try
            {
                // SoundPlayer.Play plays asynchronously, so the spin loop is not held up while a
                // sound plays.
                SoundPlayer player = new SoundPlayer
                {
                    SoundLocation = PATHSOUNDS + name
                };
                player.Play();
            }
            catch { }
        }

        /// <summary>
        /// Builds the nine win-line shapes over the reels, all 5 units thick and spanning x 20 to
        /// 585, with y from about 65 at the top to 365 at the bottom. Each starts hidden and is
        /// registered in _lines under the key AsyncShowLine uses for its line number.
        /// </summary>
        private void InitializeLines()
        {
            if (!_isInitLines)
            {
                // Three blue straight lines: l1_2 across the middle at y 212, l3_1 across the top
                // at y 70 and l3_3 across the bottom at y 360.
                Line line1_2 = new Line
                {
                    X1 = 20,
                    X2 = 585,
                    Y1 = 212,
                    Y2 = 212,
                    StrokeThickness = 5,
                    Stroke = Brushes.Blue
                };
                LinesLayer.Children.Add(line1_2);
                line1_2.Visibility = Visibility.Hidden;
                _lines.Add("l1_2", line1_2);

                Line line3_1 = new Line
                {
                    X1 = 20,
                    X2 = 585,
                    Y1 = 70,
                    Y2 = 70,
                    StrokeThickness = 5,
                    Stroke = Brushes.Blue
                };
                LinesLayer.Children.Add(line3_1);
                line3_1.Visibility = Visibility.Hidden;
                _lines.Add("l3_1", line3_1);

                Line line3_3 = new Line
                {
                    X1 = 20,
                    X2 = 585,
                    Y1 = 360,
                    Y2 = 360,
                    StrokeThickness = 5,
                    Stroke = Brushes.Blue
                };
                LinesLayer.Children.Add(line3_3);
                line3_3.Visibility = Visibility.Hidden;
                _lines.Add("l3_3", line3_3);

                // Orange V shapes: l5_1 dips from the top row to the bottom row in the centre, and
                // l5_2 is its mirror image.
                Polyline line5_1 = new Polyline
                {
                    Points = new PointCollection
                                 {
                                     new Point(20, 75),
                                     new Point(100, 75),
                                     new Point(270, 360),
                                     new Point(340, 360),
                                     new Point(510, 75),
                                     new Point(585, 75)
                                 },
                    StrokeThickness = 5,
                    Stroke = Brushes.Orange
                };
                LinesLayer.Children.Add(line5_1);
                line5_1.Visibility = Visibility.Hidden;
                _lines.Add("l5_1", line5_1);

                Polyline line5_2 = new Polyline
                {
                    Points = new PointCollection
                                 {
                                     new Point(20, 355),
                                     new Point(100, 355),
                                     new Point(270, 70),
                                     new Point(340, 70),
                                     new Point(510, 355),
                                     new Point(585, 355)
                                 },
                    StrokeThickness = 5,
                    Stroke = Brushes.Orange
                };
                LinesLayer.Children.Add(line5_2);
                line5_2.Visibility = Visibility.Hidden;
                _lines.Add("l5_2", line5_2);

                // Green shapes: l7_1 runs along the top and drops to the middle row in the centre,
                // and l7_2 does the same from the bottom.
                Polyline line7_1 = new Polyline
                {
                    Points = new PointCollection
                                 {
                                     new Point(20, 65),
                                     new Point(220, 65),
                                     new Point(270, 212),
                                     new Point(340, 212),
                                     new Point(380, 65),
                                     new Point(585, 65)
                                 },
                    StrokeThickness = 5,
                    Stroke = Brushes.Green
                };
                LinesLayer.Children.Add(line7_1);
                line7_1.Visibility = Visibility.Hidden;
                _lines.Add("l7_1", line7_1);

                Polyline line7_2 = new Polyline
                {
                    Points = new PointCollection
                                 {
                                     new Point(20, 365),
                                     new Point(220, 365),
                                     new Point(270, 212),
                                     new Point(340, 212),
                                     new Point(380, 365),
                                     new Point(585, 365)
                                 },
                    StrokeThickness = 5,
                    Stroke = Brushes.Green
                };
                LinesLayer.Children.Add(line7_2);
                line7_2.Visibility = Visibility.Hidden;
                _lines.Add("l7_2", line7_2);

                // Red shapes: l9_1 rises from the middle row to the top row across the centre, and
                // l9_2 falls from the middle row to the bottom row.
                Polyline line9_1 = new Polyline
                {
                    Points = new PointCollection
                                 {
                                     new Point(20, 207),
                                     new Point(110, 207),
                                     new Point(150, 75),
                                     new Point(460, 75),
                                     new Point(500, 207),
                                     new Point(585, 207)
                                 },
                    StrokeThickness = 5,
                    Stroke = Brushes.Red
                };
                LinesLayer.Children.Add(line9_1);
                line9_1.Visibility = Visibility.Hidden;
                _lines.Add("l9_1", line9_1);

                Polyline line9_2 = new Polyline
                {
                    Points = new PointCollection
                                 {
                                     new Point(20, 217),
                                     new Point(110, 217),
                                     new Point(150, 350),
                                     new Point(460, 350),
                                     new Point(500, 217),
                                     new Point(585, 217)
                                 },
                    StrokeThickness = 5,
                    Stroke = Brushes.Red
                };
                LinesLayer.Children.Add(line9_2);
                line9_2.Visibility = Visibility.Hidden;
                _lines.Add("l9_2", line9_2);

                // Set only after all nine shapes are added, so the guard above skips any later
                // call.
                _isInitLines = true;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It toggles the requested lines visible for 200 ms and
        /// hidden for 200 ms, about ten blinks in four seconds. Line numbers 1–9 map to l1_2, l3_1,
        /// l3_3, l5_1, l5_2, l7_1, l7_2, l9_1 and l9_2; other numbers are ignored.
        /// </summary>
        private void AsyncShowLine(List<int> lines)
        {
            var start = DateTime.Now;
            // Clears any earlier stop request so that this blink run is not cancelled straight
            // away.
            NoShowLines = false;
            // The time limit is checked only between full show-and-hide cycles, so the last cycle
            // can run slightly past four seconds.
            while (DateTime.Now.Subtract(start) < TimeSpan.FromSeconds(4))
            {
                // Checked at the top of the loop, after the previous cycle has already queued its
                // hide, so cancelling leaves the lines hidden.
                if (NoShowLines)
                    return;

                // The list is read inside the dispatcher callbacks, so it is consulted on the UI
                // thread whenever each callback runs.
                Dispatcher.BeginInvoke(new ThreadStart(() =>
                                                           { 
                                                               if (lines.Contains(1))
                                                                   _lines["l1_2"].Visibility = Visibility.Visible;
                                                               if (lines.Contains(2))
                                                                   _lines["l3_1"].Visibility = Visibility.Visible;
                                                               if (lines.Contains(3))
                                                                   _lines["l3_3"].Visibility = Visibility.Visible;
                                                               if (lines.Contains(4))
                                                                   _lines["l5_1"].Visibility = Visibility.Visible;
                                                               if (lines.Contains(5))
                                                                   _lines["l5_2"].Visibility = Visibility.Visible;
                                                               if (lines.Contains(6))
                                                                   _lines["l7_1"].Visibility = Visibility.Visible;
                                                               if (lines.Contains(7))
                                                                   _lines["l7_2"].Visibility = Visibility.Visible;
                                                               if (lines.Contains(8))
                                                                   _lines["l9_1"].Visibility = Visibility.Visible;
                                                               if (lines.Contains(9))
                                                                   _lines["l9_2"].Visibility = Visibility.Visible;
                                                           }));
                // Gives the queued show time to run and stay on screen before the hide is queued.
                Thread.Sleep(200);
                // Hides exactly the lines shown above, so lines that were not requested are never
                // touched.
                Dispatcher.BeginInvoke(new ThreadStart(() =>
                                                           {
                                                               if (lines.Contains(1))
                                                                   _lines["l1_2"].Visibility = Visibility.Hidden;
                                                               if (lines.Contains(2))
                                                                   _lines["l3_1"].Visibility = Visibility.Hidden;
                                                               if (lines.Contains(3))
                                                                   _lines["l3_3"].Visibility = Visibility.Hidden;
                                                               if (lines.Contains(4))
                                                                   _lines["l5_1"].Visibility = Visibility.Hidden;
                                                               if (lines.Contains(5))
                                                                   _lines["l5_2"].Visibility = Visibility.Hidden;
                                                               if (lines.Contains(6))
                                                                   _lines["l7_1"].Visibility = Visibility.Hidden;
                                                               if (lines.Contains(7))
                                                                   _lines["l7_2"].Visibility = Visibility.Hidden;
                                                               if (lines.Contains(8))
                                                                   _lines["l9_1"].Visibility = Visibility.Hidden;
                                                               if (lines.Contains(9))
                                                                   _lines["l9_2"].Visibility = Visibility.Hidden;
                                                           }));
                Thread.Sleep(200);
            }
        }
    }
}
