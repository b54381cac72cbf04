/*
 * COM-visible object the recharge page's script can call; setData ignores its argument.
 */
using System.Windows;

namespace DradaNo
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class RechargeJsCallBack
    {
        public void setData(string param)
        {

        }
    }
}
