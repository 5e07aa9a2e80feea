namespace devices.PinPad
{
    /// <summary>
    /// Страница или окно, принимающее нажатия клавиш PinPad
    /// </summary>
    public interface IPinPadPage
    {
        void PinPadKeyDown(PinPadKeys key);
    }
}
