/*
 * Loads parameter metadata from Data/ParameterMetaDataConstants.xml under the application base
 * directory into this dictionary, keyed by each XML element's local name. InitData reads every
 * child of the parameters element and classifies it by whether it has a values or a range element.
 * For a duplicate name it keeps the first entry. A missing file leaves the dictionary unchanged,
 * and a parameter that fails to parse is skipped without any report.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// (来自飞控文件ParameterMetaDataConstants.xml的)参数元数据（注意：用户参数不是元数据）
    /// </summary>
    public class ParameterMetaDataSource : System.Collections.Generic.Dictionary<string, ParameterMetaDataSource.Item>
    {
        /// <summary>
        /// How a parameter's allowed input is described: by a list of values, by a numeric range,
        /// or by neither.
        /// </summary>
        public enum ParamType
        {
            Unknown,
            Values,
            Range
        }

        /// <summary>
        /// One parameter's metadata, held as raw XML strings. InitData fills Values for the Values
        /// type, and Range plus an optional Increment for the Range type.
        /// </summary>
        public class Item
        {
            public string IDName { get; set; }
            public string DisplayName { get; set; }
            public string Description { get; set; }

            public string Values { get; set; }
            public string Range { get; set; }
            public string Units { get; set; }
            public string Increment { get; set; }

            public string User { get; set; }

            public ParamType Type { get; set; }
        }

        /// <summary>
        /// 初始化元数据
        /// </summary>
        public void InitData()
        {
            string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ParameterMetaDataConstants.xml");
            if (File.Exists(fullPath))
            {
                // Throws if the file is not well-formed XML or has no parameters element, because
                // this line runs outside the per-item try.
                var rootPosElement = XElement.Load(fullPath).Element("parameters").Elements();
                foreach (var item in rootPosElement)
                {
                    try
                    {
                        var xValue = item.Element("values");
                        var xRange = item.Element("range");
                        var type = ParamType.Unknown;
                        // A values element takes precedence when both values and range are
                        // present.
                        if (xValue != null)
                        {
                            type = ParamType.Values;
                        }
                        else if (xRange != null)
                        {
                            type = ParamType.Range;
                        }
                        // A missing humanName or documentation element throws here, and the empty
                        // catch below drops the whole parameter.
                        var tmp = new Item()
                        {
                            IDName = item.Name.LocalName,
                            DisplayName = item.Element("humanName").Value,
                            Description = item.Element("documentation").Value,
                        };
                        var xUser = item.Element("user");
                        if (xUser != null)
                        {
                            tmp.User = xUser.Value;
                        }
                        switch (type)
                        {
                            case ParamType.Values:
                                tmp.Values = item.Element("values").Value;
                                break;
                            case ParamType.Range:
                                tmp.Range = item.Element("range").Value;
                                var xIncrement = item.Element("increment");
                                if (xIncrement != null)
                                {
                                    tmp.Increment = xIncrement.Value;
                                }
                                break;
                            default:
                                break;
                        }

                        // The first occurrence of a name is kept and later duplicates are ignored,
                        // so calling InitData again adds nothing for names already present.
                        if (!this.ContainsKey(tmp.IDName))
                        {
                            this.Add(tmp.IDName, tmp);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

    }
}
