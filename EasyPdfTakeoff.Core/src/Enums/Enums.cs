namespace EasyPdfTakeoff.Core.Enums
{
    /// <summary>
    /// Состояние объекта рисования. Синонимы имеют одно значение:
    /// объект рисуется, выделен (редактируется, перемещается) или завершён.
    /// </summary>
    public enum DrawItemState
    {
        Default = 0,
        Drawing = Default,
        New = Default,
        Draw = Default,
        Drawn = Default,
        FirstDrawing = Default,
        NotEndDrawing = Default,
        NotPlaced = Default,

        Selected = 1,
        Editing = Selected,
        Edited = Selected,
        Move = Selected,
        Moving = Selected,
        Generated = Selected,
        Ended = Selected,
        NotCorrecteDrawing = Selected,

        Empty = 2,
        Normal = Empty,
        Completed = Empty
    }

    /// <summary>
    /// Вид размера объекта: длина, периметр, количество, без размера, площадь.
    /// </summary>
    public enum DimensionType
    {
        Length = 0,
        Lenght = Length,
        Perimeter = 1,
        perimetrScale = Perimeter,
        Count = 2,
        QTY = Count,
        NumberOfUnits = Count,
        NotDimension = 3,
        m = NotDimension,
        Area = 4
    }

    /// <summary>
    /// Порядок отображения элементов объекта на холсте (Z-index).
    /// </summary>
    public enum DrawItemPriority
    {
        Medium = 2
    }

    /// <summary>
    /// Единицы измерения масштаба: футы, метры, дюймы.
    /// </summary>
    public enum ScaleToolMetrics
    {
        Imperial_architectural = 0,
        Meters = 1,
        inch = 2
    }
}
