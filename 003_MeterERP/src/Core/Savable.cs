/*
 * Base for business objects that are saved to and deleted from the database, tracking whether each
 * one is new and whether it has unsaved changes. Subclasses implement Save(Database),
 * Delete(Database) and IsFull. The parameterless Save and Delete wrap those overrides in a
 * transaction on a fresh connection and commit only when the override returns true. A snapshot of
 * the two flags can be taken and later restored. Reflection helpers write properties marked with
 * SaveAttribute to XML elements and read them back from a StateDetailInfo document.
 */
using System;
using System.Collections.Generic;
using MeterERP.Core.DB;
using CalneVia.CData.Common;
using System.Reflection;
using System.Xml;
using CalneVia.CData.SQL;

namespace MeterERP.Core
{
    /// <summary>
    /// 可保持接口
    /// </summary>
    [Serializable]
    public abstract class Savable : BindableBase
    {
        /// <summary>
        /// Determines that the object has been created.
        /// If the Object is created, it should save itself.
        /// If the Object is not created, it should perform some other kind of updating.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool IsNew
        {
            get { return this._isNew; }
            // The setter is private, so the flag changes only through MakeNew and MakeOld, and
            // each change raises a notification for IsNew.
            private set
            {
                this._isNew = value;
                base.OnPropertyChanged("IsNew");
            }
        }
        /// <summary>
        /// Determines that the object has some unsaved data. 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool IsDirty
        {
            get { return this._isDirty; }
            // Changes only through MakeDirty and MakeClean, each raising a notification for
            // IsDirty.
            private set
            {
                this._isDirty = value;
                base.OnPropertyChanged("IsDirty");
            }
        }

        private bool _isNew;
        private bool _isDirty;
        private bool _saveIsNew;
        /// <summary>
        /// Snapshot fields used only by Save_SavableState and Undo_SavableState.
        /// </summary>
        private bool _saveIsDirty;

        public virtual void Save_SavableState()
        {
            this._saveIsNew = this._isNew;
            this._saveIsDirty = this._isDirty;
        }
        public virtual void Undo_SavableState()
        {
            // Restores the fields directly instead of through the properties, so no IsNew or
            // IsDirty change notification is raised; without an earlier Save_SavableState, both
            // flags become false.
            this._isNew = this._saveIsNew;
            this._isDirty = this._saveIsDirty;
        }
        /// <summary>
        /// 标记为新的
        /// </summary>
        public virtual void MakeNew()
        {
            this.IsNew = true;
        }
        /// <summary>
        /// 标记为旧的
        /// </summary>
        public virtual void MakeOld()
        {
            this.IsNew = false;
        }
        /// <summary>
        /// 让类型实例标记为已经修改
        /// </summary>
        public virtual void MakeDirty()
        {
            this.IsDirty = true;
        }
        /// <summary>
        /// 让类型实例标记为未修改
        /// </summary>
        public virtual void MakeClean()
        {
            this.IsDirty = false;
        }
        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="db">数据库</param>
        /// <returns></returns>
        public abstract bool Save(Database db);

        /// <summary>
        /// Neither this wrapper nor Delete changes IsNew or IsDirty; the override or the caller has
        /// to do that.
        /// </summary>
        public virtual bool Save()
        {
            using (SqlClient db = SQLDB.NewDB())
            {
                // The transaction begins before the override runs, so all of its writes through db
                // are committed or rolled back together.
                db.BeginTransaction();
                try
                {
                    if (this.Save(db))
                    {
                        db.Commit();
                        return true;
                    }
                    else
                    {
                        // A false return from the override rolls everything back and is reported
                        // as false, not as an exception.
                        db.Rollback();
                        return false;
                    }
                }
                catch (Exception exp)
                {
                    // A failing rollback is swallowed, so the original exception is the one that
                    // gets logged and rethrown.
                    try { db.Rollback(); }
                    catch { }
                    // Logged with the original stack trace before rethrowing; Delete rethrows
                    // without logging.
                    MeterERP.ErrorLog.Error.Save(exp.Message, exp.StackTrace);
                    throw exp;
                }
            }
        }

        /// <summary>
        /// 删除信息
        /// </summary>
        /// <param name="db">数据库</param>
        /// <returns></returns>
        public abstract bool Delete(Database db);

        public virtual bool Delete()
        {
            using (SqlClient db = SQLDB.NewDB())
            {
                db.BeginTransaction();
                try
                {
                    if (this.Delete(db))
                    {
                        db.Commit();
                        return true;
                    }
                    else
                    {
                        db.Rollback();
                        return false;
                    }
                }
                catch (Exception exp)
                {
                    try { db.Rollback(); }
                    catch { }
                    throw exp;
                }
            }
        }

        /// <summary>
        /// 指示可保存行为是否是不完整的
        /// </summary>
        /// <param name="message">为 <c>false</c> 时提供不完整信息</param>
        /// <returns>数据不完整时返回 <c>false</c></returns>
        public abstract bool IsFull(out string message);

        public virtual bool Refresh()
        {
            // The default does nothing and reports false; subclasses may override it.
            return false;
        }

        #region private helper member
        /// <summary>
        /// 将标记了 SaveAttribute 的属性值
        /// 生成节点,用于保存进度状态
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="sender"></param>
        /// <returns></returns>
        protected XmlNode[] GetPropertyValueFotFlaggedSaveAttribute(XmlDocument xmlDoc, object sender)
        {
            List<XmlNode> nodes = new List<XmlNode>();

            // Scans the public properties of the runtime type of sender, not of this object.
            PropertyInfo[] properties = sender.GetType().GetProperties();
            object propertyValue;
            foreach (PropertyInfo property in properties)
            {
                object[] customAttributeInstances = property.GetCustomAttributes(typeof(SaveAttribute), true);
                if (customAttributeInstances == null || customAttributeInstances.Length == 0) continue;
                foreach (object attribute in customAttributeInstances)
                {
                    if (attribute is SaveAttribute)
                    {
                        // For example, a property marked [Save("Step")] whose value is 42 yields
                        // <Step>42</Step>, and a null value is written as "0". The element name
                        // must be a valid XML name, or CreateElement throws.
                        XmlElement element = xmlDoc.CreateElement(((SaveAttribute)attribute).Name);
                        propertyValue = property.GetValue(sender, null);
                        element.InnerText = propertyValue == null ? "0" : propertyValue.ToString();
                        // The elements are created by xmlDoc but not appended; the caller must
                        // place them, under a StateDetailInfo root if they are to be read back.
                        nodes.Add(element);
                        // Only the first SaveAttribute on a property is used.
                        break;
                    }
                }
            }


            return nodes.ToArray();
        }
        /// <summary>
        /// 从Xml值中加载表执行进度状态
        /// </summary>
        /// <param name="xmlDocData"></param>
        /// <param name="sender"></param>
        protected void SetPropertyValueFotFlaggedSaveAttribute(string xmlDocData, object sender)
        {
            try
            {
                // Null or empty text leaves every property unchanged.
                if (string.IsNullOrEmpty(xmlDocData)) return;
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlDocData);
                this.SetPropertyValueFotFlaggedSaveAttribute(doc, sender);
            }
            catch (Exception exp)
            {
                // Malformed XML or a failing setter is logged and swallowed; children handled
                // before the failure stay applied.
                MeterERP.ErrorLog.Error.Save(exp.Message, exp.StackTrace);
            }
        }
        protected void SetPropertyValueFotFlaggedSaveAttribute(System.Xml.XmlDocument xmlDoc, object sender)
        {
            if (xmlDoc == null) return;
            
            // The root element must be named StateDetailInfo; any other root means nothing is
            // restored.
            XmlNode rootNode = xmlDoc.SelectSingleNode("StateDetailInfo");
            if (rootNode == null || !rootNode.HasChildNodes) return;
            // Each child element's name picks the property and its text becomes the value; names
            // with no matching attribute are ignored.
            for (int childIndex = 0; childIndex < rootNode.ChildNodes.Count; childIndex++)
                this.SetValue(rootNode.ChildNodes[childIndex].Name, rootNode.ChildNodes[childIndex].InnerText, sender);
        }

        private void SetValue(string attributeName, object value, object sender)
        {
            PropertyInfo[] properties = sender.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                object[] customAttributeInstances = property.GetCustomAttributes(typeof(SaveAttribute), true);
                if (customAttributeInstances == null || customAttributeInstances.Length == 0) continue;
                foreach (object attribute in customAttributeInstances)
                {
                    if (attribute is SaveAttribute && ((SaveAttribute)attribute).Name == attributeName)
                    {
                        // The value is always the element's text as a string, so the property must
                        // accept a string or SetValue throws; unlike the writer, every matching
                        // property is set, not just the first.
                        property.SetValue(sender, value, null);
                    }
                }
            }
        }
        #endregion
    }
}
