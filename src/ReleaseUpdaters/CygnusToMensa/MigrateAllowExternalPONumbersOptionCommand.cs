/*
 * Moves the AllowExternalPONumbers setting out of the client add-in configuration and into the
 * inventory business configuration during the prepare stage on the server. ExecuteCore reads and
 * removes the old element, saving the client file, then builds an AppendChildCommand carrying the
 * normalized value, runs it and returns its result as its own.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using TrackIt.Utility.Common.Logging;

#pragma warning disable 1591 //don't worry about XML comments

namespace TrackIt.Deployment.Component.ReleaseUpdaters.CygnusToMensa
{
    public class MigrateAllowExternalPONumbersOptionCommand : ComponentUpdateCommand
    {
        public MigrateAllowExternalPONumbersOptionCommand()
            : base(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate)
        {
        }
        
        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            // return true for any option line value that does not exist
            string actualValue = "true";

            string fileLocation = Path.Combine(executionDirectory.FullName, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml");
            XmlDocument xmlClientConfigurationFile = new XmlDocument();
            // Clearing the resolver stops the load from fetching external DTDs or entities.
            xmlClientConfigurationFile.XmlResolver = null;
            xmlClientConfigurationFile.Load(fileLocation);
            XPathNavigator navigator = xmlClientConfigurationFile.CreateNavigator();
            // The doubled quotes inside the verbatim string give the predicate @name="Inventory".
            XPathNavigator allowExternalPONumbersOptionNode = navigator.SelectSingleNode(@"/configuration/addIns/section[@name=""Inventory""]/AllowExternalPONumbers");

            // When the element exists, its inner XML is compared lowercased: "TRUE" gives "true",
            // while "yes" or " true" with spaces gives "false".
            if (allowExternalPONumbersOptionNode != null)
            {
                // return true if the existing value is the alphabetic string "true", in any capitalization, otherwise false
                actualValue = (allowExternalPONumbersOptionNode.InnerXml.ToLower() == "true").ToString().ToLower();
                // The element is removed and the client file saved before the inventory file is
                // changed.
                allowExternalPONumbersOptionNode.DeleteSelf();                
                xmlClientConfigurationFile.Save(fileLocation);
            }
            else
            {
                // A missing element keeps the default "true".
                Log.Info("AllowExternalPONumbers option not found. Using default value: {0}", actualValue);
            }

            // Now that the AllowExternalPONumbers option has been removed from the client config file, add it to the inventory config file
            AppendChildCommand appendAllowExternalPONumbersToApplicationOptionsCommand = new AppendChildCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Inventory.xml",@"/configuration/rampComponent", "/configuration/rampComponent/AllowExternalPONumbers", "<AllowExternalPONumbers>" + actualValue + "</AllowExternalPONumbers>");
            // The inner command runs at once through Execute with this command's arguments, and
            // its result becomes this command's result.
            return appendAllowExternalPONumbersToApplicationOptionsCommand.Execute(deploymentValues, releaseUpdateContext, executionDirectory);
        }
        
        protected override void LogCommandParameters()
        {
            Log.Info(NoCommandParametersToLog);
        }

        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            // never skip execution
            return false;
        }
    }
}
