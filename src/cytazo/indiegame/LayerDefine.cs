/*
 * Physics layer numbers for hide areas and walls, extending LayerDefine_C.
 */
namespace cytazo.indiegame
{
    public class LayerDefine : LayerDefine_C
    {
        public const int HideArea = 10;
        public const int Wall = 11;
    }
}
