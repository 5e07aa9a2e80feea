namespace SLotControl
{
    /// <summary>Число играемых линий; значение равно числу линий (ставка = ставка на линию × линии).</summary>
    public enum LineCount
    {
        Line1 = 1,
        Line3 = 3,
        Line5 = 5,
        Line7 = 7,
        Line9 = 9
    }

    /// <summary>Состояние автомата: ожидание, вращение барабанов, игра на удвоение.</summary>
    public enum GameMode
    {
        Wait,
        Revolve,
        DoubleGame
    }

    /// <summary>Игровой автомат, который страница показывает и пополняет.</summary>
    public interface ISlot
    {
    }
}
