using TrackIt.Utility.Common.Logging;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Microsoft.Win32;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ZeusToHercules
{
	/// <summary>Provides the ability to move a registry key that is in the TrackIt.10
	/// installation to the TrackIt.11 installer.</summary>
	/// <example>Move SOFTWARE\ODBC\ODBCINST.INI\Track-It! 9x (WTS) from HKLM to HKLM\SOFTWARE\Wow6432Node\ODBC\ODBCINST.INI\Track-It! 9x (WTS)</example>
    [Serializable]
    public class MoveTrackIt10RegistryKeyCommand : ComponentUpdateCommand
    {
		/// <summary>
		/// These keys are supplied by the caller and are never closed by this class.
		/// </summary>
		private Microsoft.Win32.RegistryKey _sourceRegistryKey;
		private string _sourceKeyName;
		private Microsoft.Win32.RegistryKey _destinationRegistryKey;
		private string _destinationKeyName;

        /// <summary>Initializes a new instance of the MoveTrackIt10RegistryKeyCommand class.</summary>
		/// <param name="appliesToComponent"></param>
		/// <param name="updateExecutionContext">When this command should be executed during the update.</param>
		/// <param name="sourceRegistryKey">Where the key exists in the old MSI.</param>
		/// <param name="sourceKeyName">The name of the key in the old MSI.</param>
		/// <param name="destinationRegistryKey">Where the key needs to be placed in the TI.11 MSI.</param>
		/// <param name="destinationKeyName">The name of the key in the TI.11 MSI.</param>
		public MoveTrackIt10RegistryKeyCommand(DeployableComponent appliesToComponent, UpdateExecutionContext updateExecutionContext, RegistryKey sourceRegistryKey, string sourceKeyName, RegistryKey destinationRegistryKey, string destinationKeyName)
            : base(appliesToComponent, updateExecutionContext)
        {
			_sourceRegistryKey = sourceRegistryKey;
			_sourceKeyName = sourceKeyName;
			_destinationRegistryKey = destinationRegistryKey;
			_destinationKeyName = destinationKeyName;
        }

		/// <summary>Log all of the parameters used when executing the command.</summary>
		protected override void LogCommandParameters()
		{
			Log.Info(ValueUtility.GetValuesAsCSVString(_sourceRegistryKey, _sourceKeyName, _destinationRegistryKey, _destinationKeyName));
		}

		/// <summary>Evaluates the conditions to determine if this command should be skipped.</summary>
		/// <param name="deploymentValues">The values describing the current state of the deployment.</param>
		/// <param name="releaseUpdateContext">The context for the current update being performed.</param>
		/// <param name="executionDirectory">The disk directory that is being updated.</param>
		/// <returns>True if the command evaluates to be skipped, otherwise false.</returns>
		protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			return false;
		}

		/// <summary>Performs the operations required for this command.</summary>
		/// <param name="deploymentValues">The values describing the current state of the deployment.</param>
		/// <param name="releaseUpdateContext">The context for the current update being performed.</param>
		/// <param name="executionDirectory">The disk directory that is being updated.</param>
		/// <returns>True if the command successfully executed, otherwise false.</returns>
		protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
			// The key is opened writable so its subkeys can be deleted later. When the source key
			// is missing, the command counts as done.
			var keyToCopy = _sourceRegistryKey.OpenSubKey(_sourceKeyName, writable: true);
			if (keyToCopy == null)
				return true;

			Log.Debug("Copying registry key {0}\\{1} to {2}\\{3}", _sourceRegistryKey, _sourceKeyName, _destinationRegistryKey, _destinationKeyName);
			// Subkeys are copied depth first before values, so each key is empty by the time
			// DeleteSubKey checks it.
			foreach (var subKeyName in keyToCopy.GetSubKeyNames())
			{
				CopySubKey(keyToCopy, subKeyName, _destinationKeyName + "\\" + subKeyName);
			}
			CopyKeyValues(keyToCopy, _destinationKeyName);
			keyToCopy.Close();
			// The source key is deleted only when it has no subkeys left. Any subkey that survives
			// keeps its parent in place.
			DeleteSubKey(_sourceKeyName, _sourceRegistryKey);
			return true;
        }

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void CopySubKey(RegistryKey parentKey, string subKeyName, string subKeyPath)
		{
			Log.Debug("Processing subkey: {0}", subKeyName);

			// The subkey was just listed by GetSubKeyNames, so the code relies on OpenSubKey
			// returning it rather than null.
			var subKeyToCopy = parentKey.OpenSubKey(subKeyName, writable: true);

			foreach (var subSubKeyName in subKeyToCopy.GetSubKeyNames())
			{
				CopySubKey(subKeyToCopy, subSubKeyName, subKeyPath + "\\" + subSubKeyName);
			}
			CopyKeyValues(subKeyToCopy, subKeyPath);
			subKeyToCopy.Close();
			DeleteSubKey(subKeyName, parentKey);
		}

		private void CopyKeyValues(RegistryKey key, string keyPath)
		{
			// CreateSubKey opens the key if it already exists, so values that are already there
			// are overwritten, not duplicated.
			var destinationKey = _destinationRegistryKey.CreateSubKey(keyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

			foreach (var valueName in key.GetValueNames())
			{
				// Read unexpanded and written with its kind, so an expandable string stays one.
				var value = key.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
				Log.Debug("Writing {0}={1} to {2}\\{3}", valueName, value, _destinationRegistryKey, keyPath);

				destinationKey.SetValue(valueName, value, key.GetValueKind(valueName));
			}
			// Security is applied after the values are written.
			RegistryUtility.CopyRegistrySecurity(key, destinationKey);
			destinationKey.Close();
		}

		private void DeleteSubKey(string subKeyName, RegistryKey parentKey)
		{
			// The key is opened only to read SubKeyCount and closed before the delete.
			// DeleteSubKey throws if subkeys remain.
			var key = parentKey.OpenSubKey(subKeyName, writable: true);
			var canDeleteKey = (key.SubKeyCount == 0);
			key.Close();

			if (canDeleteKey)
			{
				Log.Debug("Deleting registry key: {0}", subKeyName);

				parentKey.DeleteSubKey(subKeyName);
				return;
			}

			Log.Debug("Key not empty.  Not deleting registry key: {0}", subKeyName);
		}
	}
}
