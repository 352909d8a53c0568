/*
 * Plain record of label text, the centre and radius of the marked object, and a priority.
 */
namespace TalviRen {
    public class SkyLabel {
        public float ObjectCenterX;
        public float ObjectCenterY;
        public float ObjectRadius;
        public string Text;
        public float Priority;
    }
}
