/*
 * Holds process-wide static settings read and written from anywhere in the UI. These are two fixed
 * slot ids, the user's phone and PIN, balance, payment sum and navigation or game flags.
 */
using System.Windows;
using System.Windows.Controls;

namespace UISlotControl
{
    public static class GLobalSlotsSettings
    {
        public const string SlotLotoId = "1002";
        public const string SlotLotoPCId = "4500";

        public static string PhoneNumber { get; set; }
        public static string PinCode { get; set; }
        public static SlotsTypeEnum SlotsType { get; set; }

        public static int Balance { get; set; }

        public static int PaymentSumm { get; set; }

        public static bool IsSlotLotoPrize { get; set; }
        public static bool FromSlotoLotoAlreadyExecuted { get; set; }
        public static bool Game { get; set; }

        public static bool IsRegistered { get; set; }

        public static bool GoneFromSelectGamePage { get; set; }

        static GLobalSlotsSettings()
        {
            // Runs before first access, so SlotsType starts as Strawberry until something assigns
            // it.
            SlotsType = SlotsTypeEnum.Strawberry;
        }
    }
}
