/*
 * Lists an Address item can be stored in; History is zero.
 */
namespace VOA
{
    //操作位置
    public enum Postion
    {
        History=0,
        Favorite,
        Root
    }
}
