/*
 * Base for the commands that edit XML files. It adds to the file-based command the XPath of the
 * node that each subclass acts on.
 */
using System.Xml.XPath;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Common.ReleaseComponents;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
	public abstract class XmlUpdateCommand: FileUpdateCommand
	{
		private string _xPathToTargetNode;
		public string XPathToTargetNode
		{
			get
			{
				return _xPathToTargetNode;
			}
		}

		/// <summary>
		/// The internal constructor limits derivation to this assembly; the XPath is set once and
		/// exposed read-only.
		/// </summary>
		internal XmlUpdateCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext, string relativePathToFile, string xPathToTargetNode)
			: base(deployableComponent, updateExecutionContext, relativePathToFile)
		{
			this._xPathToTargetNode = xPathToTargetNode;

		}
	}
}
