/*
 * Builds, when constructed, a list holding one instance of every mission action class it can find
 * by reflection. For each FlightActionType name it looks in the executing assembly for a type in
 * this class's own namespace, named after that enum value with an Action suffix.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>
    /// 任务动作类型枚举对应的任务动作对象的类型(实例)列表
    /// 核心：指定一个基类，通过反射，得到一个适当的子类对象
    /// ok:做一个已有的类型添加到容器的机制，
    /// ok：一个容器，就是存放基类对象，根据需要创建出 子类对象（反射）
    /// </summary>
    public class ActionList : List<MissionActionBase>
    {
        public ActionList()
        {
            GetAllInstance();
        }

        /// <summary>
        /// 获取所有任务动作类型实例列表
        /// </summary>
        private void GetAllInstance()
        {
            var currentType = GetType();
            // Removing the class name from its full name leaves the namespace with its trailing
            // dot, e.g. PrireRa.IndustryToolDesktop.Actions.
            var nameSpace = currentType.FullName.Replace(currentType.Name, string.Empty);
            var assembly = Assembly.GetExecutingAssembly();
            foreach (var name in Enum.GetNames(typeof(FlightActionType)))
            {
                // An enum name VtTakeOff resolves to VtTakeOffAction; a name with no matching
                // class gives null and is skipped.
                Type type = assembly.GetType($"{nameSpace}{name}Action");
                if (type != null)
                {
                    try
                    {
                        // A failing constructor or cast is logged and that type is left out, so
                        // the list can hold fewer entries than the enum has names.
                        MissionActionBase objInstance = (MissionActionBase)Activator.CreateInstance(type);
                        Add(objInstance);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.MainLog.Debug(ex);
                    }
                }
            }
        }
    }
}
