/*
 * Abstract List<T> that adds a settable Sum, stored apart from Count, so it can differ from the
 * number of items held.
 */
using System.Collections.Generic;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>分页集合</summary>
    /// <typeparam name="T">集合泛型</typeparam>
    public abstract class PageableCollection<T> : List<T>
    {
        private int _Sum;
        public int Sum
        {
            get => _Sum;
            set => _Sum = value;
        }

        public void PageUp()
        {
        }

        public void PageDown()
        {
        }
    }
}
