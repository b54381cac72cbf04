/*
 * MvvmLight message naming a view type to show, along with a game id and name.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Zenterix
{
  public  class ShowViewMessage : MessageBase
    {
      public Type viewType { get; set; }

      public int GameId { get; set; }

      public string GameName { get; set; }
    }
}
