using System;

namespace EasyPdfTakeoff.Models
{
    /// <summary>
    /// Шаблон объекта: вид (Line, Polyline, Box, Area, Counter), цвет и цены.
    /// </summary>
    public class TemplateItem
    {
        public string GuidDrawItem { get; set; } = Guid.NewGuid().ToString();

        public string Name { get; set; }

        public string Color { get; set; }

        public string Comment { get; set; }

        public string TypeObject { get; set; }

        public float Rate { get; set; }

        public float Cost { get; set; }

        public string GuidGroup { get; set; }
    }
}
