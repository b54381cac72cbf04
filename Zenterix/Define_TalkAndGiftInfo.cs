/*
 * Carries one chat or gift entry: kind flags, sender nick, noble, guard and fan badge data each
 * paired with an IsHas flag, content text, and a prop id and count.
 */
using ZENTERIX;

namespace Zenterix
{
   public class Define_TalkAndGiftInfo
   {
       //是否是发言
       public bool IsTalk { get; set; }
       //是否是礼物
       public bool IsGift { get; set; }

       public string Nick { get; set; }
       public bool IsHasNoble { get; set; }
            
       public NobleBase Noble { get; set; }

       public bool IsHasGuard { get; set; }

       public GuardInfo Guard { get; set; }

       public bool IsHasFans { get; set; }

       public BadgeInfo Fans { get; set; }

       public string Content { get; set; }

       public int PropId { get; set; }

       public int PropCount { get; set; }
    }
}
