/*
 * Serializable holder for an array of updater definition entries.
 */
using System;

namespace Launcher.Core
{
    [Serializable]
    public class UpdaterDefinition
    {
        /// <summary>
        /// Public field; null until assigned or filled by deserialization.
        /// </summary>
        public UpdaterDefinitionEntry[] Entries;
    }
}
