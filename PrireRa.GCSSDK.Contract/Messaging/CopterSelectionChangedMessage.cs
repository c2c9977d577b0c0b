/*
 * Carries a copter and a selection flag that only the constructor can set.
 */
using PrireRa.Copters;
using System;

namespace PrireRa.Messaging
{
    public class CopterSelectionChangedMessage:CopterMessageBase
    {
        public CopterSelectionChangedMessage(ICopter copter, Boolean isSelected):base(copter)
        {
            IsSelected = isSelected;
        }

        public Boolean IsSelected { get; private set; }
    }
}
