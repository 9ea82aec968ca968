namespace EasyPdfTakeoff.Core.Interfaces
{
    /// <summary>
    /// Объект с текстом.
    /// </summary>
    public interface ITextable
    {
        string Text { get; set; }

        double TextSize { get; set; }
    }

    /// <summary>
    /// Объект с количеством и множителями: своими, группы и страницы.
    /// </summary>
    public interface ICountable
    {
        /// <summary>
        /// Area multiplies its Dimension by Count, Multiple, GroupCount, GroupMultiple, PageCount
        /// and PageMultiple. SlopeAngle is not in that product.
        /// </summary>
        int Count { get; set; }

        double SlopeAngle { get; set; }

        double Multiple { get; set; }

        int GroupCount { get; set; }

        double GroupMultiple { get; set; }

        int PageCount { get; set; }

        double PageMultiple { get; set; }
    }

    /// <summary>
    /// Измеряемый объект: размер в единицах масштаба и его стоимость.
    /// </summary>
    public interface ICalculable
    {
        double Rate { get; set; }

        double Cost { get; set; }

        double Dimension { get; set; }

        /// <summary>
        /// Пересчитывает размер по масштабу страницы.
        /// </summary>
        void Scaling();
    }

    /// <summary>
    /// Линейный объект.
    /// </summary>
    public interface ILine
    {
    }

    /// <summary>
    /// Аннотация (заметка) на странице.
    /// </summary>
    public interface IAnnotation
    {
    }
}
