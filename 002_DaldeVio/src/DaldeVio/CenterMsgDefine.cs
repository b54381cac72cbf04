/*
 * Declares an empty class with only a parameterless constructor.
 */
using ZenterixModuleBase;
using GalaSoft.MvvmLight.Messaging;

namespace DaldeVio
{
    class CenterMsgDefine
    {
        public CenterMsgDefine()
        {
        }
    }
}
