/*
 * Stores each hero's checklist as a JSON file in one folder, using the same content serializer
 * options for reading and writing. When no file exists, it builds a fresh checklist instead.
 */
using System;
using System.IO;
using System.Text.Json;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine
{
    /// <summary>
    /// Keeps each hero's checklist in a file between runs.
    /// </summary>
    public static class GameSerializer
    {
        /// <summary>
        /// Settable, so the folder can be changed; SpecialFolderOption.Create makes the local
        /// application data folder if it is missing.
        /// </summary>
        public static string Folder { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "dungeon-checklists");

        /// <summary>
        /// Example: hero mage and checklist basic give mage.basic.json inside Folder.
        /// </summary>
        private static string ChecklistPath(string heroIdentifier, string checklistIdentifier) => Path.Combine(Folder, heroIdentifier + "." + checklistIdentifier + ".json");

        /// <summary>
        /// The hero's saved checklist, or a new one from its definition.
        /// </summary>
        public static Checklist LoadOrCreateChecklist(string heroIdentifier, string checklistIdentifier)
        {
            string path = ChecklistPath(heroIdentifier, checklistIdentifier);
            // A new checklist is not written to disk until SaveChecklist runs.
            return File.Exists(path) ? JsonSerializer.Deserialize<Checklist>(File.ReadAllText(path), Content.Options) : new Checklist(checklistIdentifier);
        }

        public static void SaveChecklist(string heroIdentifier, Checklist checklist)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(ChecklistPath(heroIdentifier, checklist.Identifier), JsonSerializer.Serialize(checklist, Content.Options));
        }
    }
}
