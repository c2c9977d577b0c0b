/*
 * Holds a flight plan whose command list is kept as one JSON string in FlightActionsStorage.
 * ConverterToStorage turns a collection of commands into that string. The FlightActions getter
 * parses it back, choosing each item's concrete class from its numeric Type. The list is rebuilt
 * from the string on every read, so callers change the plan by writing a new storage string, not
 * by editing the returned collection.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 飞行计划
    /// </summary>
    public class FlightPlan 
    {
        private int _Id;
        /// <summary>
        /// 飞行计划编号
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private string _Name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _FlightActionsStorage;
        /// <summary>
        /// 飞行计划指令序列化内容
        /// </summary>
        public string FlightActionsStorage
        {
            get { return _FlightActionsStorage; }
            set { _FlightActionsStorage = value; }
        }

        private DateTimeOffset _CreationDateTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTimeOffset CreationDateTime
        {
            get { return _CreationDateTime; }
            set { _CreationDateTime = value; }
        }

        private DateTimeOffset _LastUpdateDateTime;
        /// <summary>
        /// 最近更新时间
        /// </summary>
        public DateTimeOffset LastUpdateDateTime
        {
            get { return _LastUpdateDateTime; }
            set { _LastUpdateDateTime = value; }
        }


        /// <summary>
        /// Reused list behind FlightActions. Its contents are replaced on each get, so a reference
        /// kept from an earlier read changes as well.
        /// </summary>
        ICollection<FlightActionBase> _FlightActions;

        /// <summary>
        /// 飞行器指令集
        /// </summary>
        public ICollection<FlightActionBase> FlightActions
        {
            get
            {
                if (_FlightActions == null)
                {
                    _FlightActions = new List<FlightActionBase>();
                }
                else
                {
                    _FlightActions.Clear();
                }

                // Null or empty storage gives an empty list rather than a parse error.
                if (string.IsNullOrEmpty(FlightActionsStorage))
                {
                    return _FlightActions;
                }

                var array = JArray.Parse(FlightActionsStorage);
                foreach (var item in array)
                {
                    // Type must be stored as a number, which is how the default serializer writes
                    // an enum.
                    var type = (FlightActionType)item.Value<long>(nameof(FlightActionBase.Type));
                    // The enum member name forms the class name: GoTo gives
                    // PrireRa.CommercialServices.Models.GoToFlightAction. With no assembly name,
                    // Type.GetType searches only this assembly and the core library.
                    var t = Type.GetType($"PrireRa.CommercialServices.Models.{type}FlightAction");
                    if (item.ToObject(t) is FlightActionBase action)
                    {
                        _FlightActions.Add(action);
                    }
                    else
                    {
                        // Fallback: a default instance is filled from the raw token by
                        // ManualInitIfReflectFialed. Items that still do not give a
                        // FlightActionBase are skipped.
                        if (Activator.CreateInstance(t) is FlightActionBase a)
                        {
                            a.ManualInitIfReflectFialed(item);
                            _FlightActions.Add(a);
                        }
                    }
                }
                return _FlightActions;
            }
        }

        /// <summary>
        /// 飞行指令序列化方法
        /// </summary>
        /// <param name="flightActions">飞行指令序列化方法</param>
        /// <returns></returns>
        public static string ConverterToStorage(ICollection<FlightActionBase> flightActions)
        {
            // Each element is written with its runtime type's properties, so subclass fields and
            // the numeric Type end up in the JSON that FlightActions reads back.
            return JsonConvert.SerializeObject(flightActions);
        }
    }
}
