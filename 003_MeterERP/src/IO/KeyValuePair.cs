using System;

namespace CalneVia.IO
{
    /// <summary>
    /// 缓存项（键和值）
    /// </summary>
    [Serializable]
    public class KeyValuePair
    {
        public KeyValuePair(string key, object value)
        {
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// 键
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// 值（须可序列化）；键不存在时为 null
        /// </summary>
        public object Value { get; set; }
    }
}
