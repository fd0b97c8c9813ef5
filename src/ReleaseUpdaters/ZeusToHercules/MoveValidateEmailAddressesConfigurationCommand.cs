/*
 * Moves the email-address validation switch out of the HelpDesk configuration and into a new
 * EmailAddressValidation section of the Administration configuration, together with a default
 * validation pattern. SkipExecution checks the destination, so once that section exists a rerun
 * adds nothing. ExecuteCore reads the old value, writes the new section, then deletes the old
 * element.
 */
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;
using System.IO;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ZeusToHercules
{
    /// <summary>This class provides the ability to move the value in the validateEmailAddresses 
    /// element from Quariza.TrackIt.Business.HelpDesk.xml to the enabled element in the 
    /// EmailAddressValidation section of Quariza.TrackIt.Business.Administration.xml.</summary>
    public class MoveValidateEmailAddressesConfigurationCommand : ComponentUpdateCommand
    {
        private const string _sourceFilePath = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.HelpDesk.xml";
        private const string _sourceXPath = @"/configuration/rampComponent/section[@name = 'EmailConversationManagement']/validateEmailAddresses";
        private const string _destinationFilePath = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Administration.xml";
        private const string _destinationXPath = @"/configuration/rampComponent/section[@name = 'EmailAddressValidation']";
        private const string _insertAfterXPath = @"/configuration/rampComponent";
        private const string _validationPattern = @"^[ ]*([a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4})([ ]*[,;]{1}[ ]*([a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}))*[ ]*$";

        /// <summary>Initializes a new instance of the 
        /// MoveValidateEmailAddressesConfigurationCommand class.</summary>
        /// <param name="appliesToComponent"></param>
        public MoveValidateEmailAddressesConfigurationCommand(DeployableComponent appliesToComponent, UpdateExecutionContext updateExecutionContext)
            : base(appliesToComponent, updateExecutionContext)
        { }

        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory) 
        {
            var file = GetFile(executionDirectory, _destinationFilePath);
            bool skipExecution = XmlUtility.IsDefined(file, _destinationXPath);
            return skipExecution;
        }

        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            var sourceFile = GetFile(executionDirectory, _sourceFilePath);
            // A missing source element counts as true; otherwise the text read is passed to
            // bool.Parse, which accepts True or False in any case and throws on anything else, so
            // "true" gives true.
            var value = !XmlUtility.IsDefined(sourceFile, _sourceXPath) || bool.Parse(XmlUtility.ReadAttribute(sourceFile, _sourceXPath));
            var destinationFile = GetFile(executionDirectory, _destinationFilePath);
            // string.Format writes the bool as True or False, so the enabled element holds the
            // capitalised form; the section goes under the rampComponent element named by
            // _insertAfterXPath.
            XmlUtility.AppendChild(destinationFile, _insertAfterXPath, string.Format(@"<section name=""EmailAddressValidation""><enabled>{0}</enabled><validationPattern>{1}</validationPattern></section>", value, _validationPattern));
            // The source is deleted only after the new section is written, so a failure while
            // appending leaves the old setting in place.
            XmlUtility.DeleteNode(sourceFile, _sourceXPath);
            return true;
        }

        protected override void LogCommandParameters()
        {
            Log.Info(ValueUtility.GetValuesAsCSVString(_sourceFilePath, _sourceXPath, _destinationFilePath, _destinationXPath));
        }

        private static FileInfo GetFile(DirectoryInfo executionDirectory, string pathToFile)
        {
            var path = Path.Combine(executionDirectory.FullName, pathToFile);
            var file = new FileInfo(path);
            return file;
        }
    }
}
