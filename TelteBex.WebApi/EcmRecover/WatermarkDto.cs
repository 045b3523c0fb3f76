/*
 * Describes a watermark entry for a folder: inheritance, action, type, id, name and file types.
 * WatermarkCfg is a string rather than a WatermarkConfigDto object.
 */
namespace TelteBex.WebApi.EcmRecover
{
    public class WatermarkDto
    {

        public int FolderId { get; set; }

        public bool Inherit { get; set; }

        public int InheritWatermarkId { get; set; }

        public int WatermarkAction { get; set; }

        public string WatermarkCfg { get; set; }

        public string WatermarkFiletype { get; set; }

        public int WatermarkId { get; set; }

        public string WatermarkName { get; set; }

        public int WatermarkType { get; set; }
    }
}
