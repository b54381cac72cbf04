/*
 * Declares an empty internal class in the Zenterix namespace.
 */
namespace Zenterix
{
    class MessageDefine
    {
    }
}
