/*
 * Names two log categories, Main and Presenter, as enum values.
 */
namespace GarteNo
{
    public enum LogType
    {
        Main,
        Presenter,
    }
}
