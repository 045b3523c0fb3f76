/*
 * Holds watermark settings: text, size, color, position, rotation, offsets, layer, clarity,
 * picture and tiling. All of them are strings, so numeric or yes-no values are neither parsed nor
 * range-checked here.
 */
namespace TelteBex.WebApi.EcmRecover
{
    public class WatermarkConfigDto
    {
        public string text { get; set; }

        public string size { get; set; }

        public string color { get; set; }

        public string position { get; set; }

        public string rotate { get; set; }

        public string translateX { get; set; }

        public string translateY { get; set; }

        public string layer { get; set; }

        public string clarity { get; set; }

        public string picture { get; set; }

        public string picturename { get; set; }

        public string tiled { get; set; }

        public string pictureUrl { get; set; }
    }
}
