/*
 * Holds two small data types: CompassBean, a set of six float readings fixed at construction, and
 * EllipseItem, an indexed item whose enabled flag notifies bound views when it changes.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class CompassBean
    {
        public float xacc
        {
            get;
            private set;
        }

        public float yacc
        {
            get;
            private set;
        }

        public float zacc
        {
            get;
            private set;
        }

        public float xmag
        {
            get;
            private set;
        }

        public float ymag
        {
            get;
            private set;
        }

        public float zmag
        {
            get;
            private set;
        }

        /// <summary>
        /// Copies each argument into the matching property; because the setters are private, the
        /// values cannot be changed from outside the class afterwards.
        /// </summary>
        public CompassBean(float xacc1, float yacc1, float zacc1, float xmag1, float ymag1, float zmag1)
        {
            xacc = xacc1;
            yacc = yacc1;
            zacc = zacc1;
            xmag = xmag1;
            ymag = ymag1;
            zmag = zmag1;
        }
    }

    public class EllipseItem : ObservableObject
    {
        public int Index { get; set; }

        private bool _isEnabled;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Set raises PropertyChanged only when the new value differs from the stored one,
                // so assigning the same flag again does not refresh bindings.
                Set(nameof(IsEnabled), ref _isEnabled, value);
            }
        }
    }
}
