using System.Collections.Generic;

namespace EasyPdfTakeoff.Models
{
    /// <summary>
    /// Группа шаблонов объектов.
    /// </summary>
    public class TemplateGroup
    {
        public string GuidGroup { get; set; }

        public string NameGroup { get; set; }

        public string DescriptionGroup { get; set; }

        public List<TemplateItem> TemplateItems { get; set; } = new List<TemplateItem>();
    }
}
