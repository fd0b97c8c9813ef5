/*
 * Writes one table and column entry, with its type, required flag, default value and optional
 * bounds, into a DDF file of a component. The entry is built once in the constructor. ExecuteCore
 * loads the file into the DDF adapter, applies the entry and writes the whole adapter back over
 * the file.
 */
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Common.ReleaseComponents;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.UtilityUpdateCommands
{
	public class SetDdfEntryCommand : FileUpdateCommand
	{
		private DDFEntry _ddfEntry;
		public SetDdfEntryCommand(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext, string relativePathToFile, string tableName, string columnName, DDFType ddfType, bool required, string defaultValue, int? minVal, int? maxVal)
			: base(deployableComponent, updateExecutionContext, relativePathToFile)
		{
			_ddfEntry =
				new DDFEntry(tableName, columnName, ddfType, required, defaultValue, minVal, maxVal);
		}

		protected override bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			// There is no existence check, so the entry is written on every run.
			return false;
		}

		protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
		{
			LegacyTrackitDDFAdapter ddfAdapter = null;
			string file = GetFile(executionDirectory).FullName;
			using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
			{
				ddfAdapter = new LegacyTrackitDDFAdapter(fileStream);
			}
			ddfAdapter.setDDFEntry(this._ddfEntry);
			// The read stream is already disposed here, and FileMode.Create truncates the file, so
			// the adapter must hold the file's full content before this point.
			using (FileStream fileStream = new FileStream(file, FileMode.Create, FileAccess.Write))
			{
				ddfAdapter.SaveStream(fileStream);
			}
			return true;
		}

		protected override void LogCommandParameters()
		{
			// Logs the seven entry fields; the file path is not included.
			Log.Info(ValueUtility.GetValuesAsCSVString(_ddfEntry.TableName, _ddfEntry.ColumnName, _ddfEntry.DDFtype, _ddfEntry.Required, _ddfEntry.Defaultvalue, _ddfEntry.MinVal, _ddfEntry.MaxVal));
		}
	}
}
