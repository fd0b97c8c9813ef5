using System;
using System.Xml;
using System.DirectoryServices;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina
{
    /// <summary>
    /// Directory Type.
    /// </summary>
    public enum DirectoryType
    {
        /// <summary>
        /// LDAP Directory.
        /// </summary>
        LDAP,
        /// <summary>
        /// Active Directory.
        /// </summary>
        ActiveDirectory
    }

    /// <summary>
    /// Delegate for processing attributes.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <param name="obj">Object.</param>
    /// <returns>True/False.</returns>
    public delegate bool ProcessAttributesDelegate(XmlElement element, object obj);
}
