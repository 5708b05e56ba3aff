/*
 * Represents a primary key as a Table subtype whose create, alter and drop requests and
 * property-grid settings are forwarded to the primary-key provider reached through the parent
 * connection; only the uniqueness flag is held locally.
 */
using System.Xml.Serialization;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.BravoZa
{
    public class PrimaryKeyObject : Table, IPrimaryKey
    {

        /// <summary>
        /// Defaults to true, so a new key counts as unique unless IsUnique is set false.
        /// </summary>
        protected bool uniqueFlag = true;

        public PrimaryKeyObject()
        {
        }

        /// <summary>
        /// Serialized as an XML boolean element so the flag round-trips with the object.
        /// </summary>
        [XmlElement(DataType = "boolean")]
        public bool IsUnique
        {
            get
            {
                return uniqueFlag;
            }
            set
            {
                uniqueFlag = value;
            }

        }


        #region IServerObject Members

        /// <summary>
        /// Parent must be a DataConn: any other type fails the cast, and a null Parent throws on
        /// member access.
        /// </summary>
        public override int Create(string pSQL)
        {
            return ((DataConn)this.Parent).VsConnInst.PrimaryKeysObjectProvider.ExecuteCreateObject(this, pSQL);
        }

        public override int Alter(IServerCore OriginalObj, string pSQL)
        {
            // OriginalObj must implement IPrimaryKey, or the cast throws InvalidCastException.
            return ((DataConn)this.Parent).VsConnInst.PrimaryKeysObjectProvider.ExecuteAlterObject(this, (IPrimaryKey)OriginalObj, pSQL);
        }

        public override int Drop(string pSQL)
        {
            return ((DataConn)this.Parent).VsConnInst.PrimaryKeysObjectProvider.ExecuteDropObject(this, pSQL);
        }
        #endregion

        #region IUIPropertyClassIntf Members

        public override UIPropertyClass GetUIParamProperties()
        {
            return ((DataConn)this.Parent).VsConnInst.PrimaryKeysObjectProvider.UIParamPropertiesInst;
        }

        /// <summary>
        /// Rebuilds the provider's property set before returning it, replacing the one
        /// GetUIParamProperties would return.
        /// </summary>
        public override UIPropertyClass CreateUIParamPropertyInst()
        {
            ((DataConn)this.Parent).VsConnInst.PrimaryKeysObjectProvider.CreateUIParamPropertyInst();
            return ((DataConn)this.Parent).VsConnInst.PrimaryKeysObjectProvider.UIParamPropertiesInst;
        }

        /// <summary>
        /// The provider fills its property set from this key before that set is returned.
        /// </summary>
        public override UIPropertyClass InitializeUIParamProperties()
        {
            ((DataConn)this.Parent).VsConnInst.PrimaryKeysObjectProvider.InitializeUIParamPropertyInst(this);
            return ((DataConn)this.Parent).VsConnInst.PrimaryKeysObjectProvider.UIParamPropertiesInst;
        }
        #endregion
    }
}
