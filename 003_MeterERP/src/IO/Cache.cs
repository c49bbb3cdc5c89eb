/*
 * A process-wide key/value store kept in a file with BinaryFormatter. The single instance loads
 * the file once on first use, Get reads only from memory, and every Save rewrites the whole
 * dictionary to disk. One lock guards both the dictionary and the file write, and stored values
 * must be serializable for Save to succeed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CalneVia.IO
{
    /// <summary>
    /// 缓存：程序重启后仍然保留的键值存储，保存在本机应用数据目录下的 CalneVia\Cache.dat
    /// </summary>
    public class Cache
    {
        private static readonly Cache _instance = new Cache();
        private readonly object _lock = new object();
        private Dictionary<string, object> _items;

        private Cache()
        {
            // A missing, unreadable or wrongly typed file gives an empty cache rather than a
            // failed construction.
            _items = Load() ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// 唯一实例
        /// </summary>
        public static Cache Instance
        {
            get { return _instance; }
        }

        private static string FilePath
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CalneVia");
                return Path.Combine(folder, "Cache.dat");
            }
        }

        /// <summary>
        /// 取得缓存项，从不返回 null；键不存在时返回 Value 为 null 的新项
        /// </summary>
        public KeyValuePair Get(string key)
        {
            lock (_lock)
            {
                object value;
                _items.TryGetValue(key, out value);
                // A missing key gives a pair whose Value is null, the same as a key saved with
                // null.
                return new KeyValuePair(key, value);
            }
        }

        /// <summary>
        /// 保存缓存项，并把整个缓存写入文件
        /// </summary>
        public void Save(KeyValuePair pair)
        {
            lock (_lock)
            {
                // Memory is updated before the write. FileMode.Create empties the file before
                // serializing, so if serializing throws, the new value stays in memory, the file
                // is left incomplete, and a later Load starts from empty.
                _items[pair.Key] = pair.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                using (FileStream stream = new FileStream(FilePath, FileMode.Create))
                {
                    new BinaryFormatter().Serialize(stream, _items);
                }
            }
        }

        // 读取缓存文件；文件不存在或无法读取时返回 null，缓存从空开始
        private static Dictionary<string, object> Load()
        {
            if (!File.Exists(FilePath)) return null;
            try
            {
                using (FileStream stream = File.OpenRead(FilePath))
                {
                    // A file holding some other type deserializes to null through the as-cast.
                    return new BinaryFormatter().Deserialize(stream) as Dictionary<string, object>;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
