/*
 * Removes one pair of surrounding double quotes from the de-DE translation of a single audit-merge
 * notice in translat.txt, during the CommitUpdate stage. The file is read into a
 * LegacyTranslatTXTAdapter and the entry is checked and trimmed. The file is rewritten only when
 * that entry was quoted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina
{
    /// <summary>
    /// Fixes the incorrect german translation in the translat.txt file
    /// </summary>
    public class FixTranslatTxtEntryCommand : FileUpdateCommand
    {
        private const string TranslatTxtKey = "Note: The results of this audit will not be available for viewing until a technician performs an audit merge.";
        private const string LANGTYPE_DE = "de-DE";
        /// <summary>
        /// The verbatim literal holds a single double-quote character.
        /// </summary>
        private const string QuoteCharacter = @"""";

        private const string TranslatTxtFile = @"Track-It! Server\translat.txt";

        /// <summary>
        /// Constructor
        /// </summary>
        public FixTranslatTxtEntryCommand()
            : base(DeployableComponent.Server, UpdateExecutionContext.CommitUpdate, TranslatTxtFile)
        {
        }

        protected override bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            return false;
        }

        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            LegacyTranslatTXTAdapter translat = null;

            string file = GetFile(executionDirectory).FullName;
            // This using block closes the read stream before the file is reopened below with
            // FileMode.Create, which truncates it.
            using (FileStream inStrm = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                translat = new LegacyTranslatTXTAdapter(inStrm);
            }

            string translation;
            if (translat.TryGetTranslation(TranslatTxtKey, LANGTYPE_DE, out translation))
            {
                // Both ends must be quotes. A value quoted at only one end, or not at all, is left
                // alone and the file is not rewritten.
                if (translation.StartsWith(QuoteCharacter) && translation.EndsWith(QuoteCharacter))
                {
                    // For example, a stored value of "abc" with its quotes loses index 0 here and
                    // its last character on the next line, leaving abc.
                    translation = translation.Remove(0, 1);
                    translation = translation.Remove(translation.Length - 1);
                    translat.setTranslation(TranslatTxtKey, LANGTYPE_DE, translation);
                    using (FileStream outStrm = new FileStream(file, FileMode.Create, FileAccess.Write))
                    {
                        translat.SaveStream(outStrm);
                    }
                }
            }
            else
            {
                Log.Warn("Did not find german translation for key [{0}].", TranslatTxtKey);
            }

            // A missing key only logs a warning; the command still reports success.
            return true;
        }

        protected override void LogCommandParameters()
        {
            Log.Info(NoCommandParametersToLog);
        }
    }
}
