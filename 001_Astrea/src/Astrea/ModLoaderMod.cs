/*
 * Decides which mods BepInEx loads by keeping two plain-text lists of disabled ids under
 * persistentDataPath: one for published mods, keyed by published id, and one for local mod
 * projects, keyed by folder name. Toggle clicks only record pending flips in two in-memory lists
 * through EnableDisableMod. ApplyEnableDisableMod then merges those flips into the files and
 * clears them, and IsDisabledMod answers as if the pending flips were already applied. LoadMod
 * must run first, because it builds every path and list the other methods use. CreateBepInExFiles
 * writes the loader config that points at both lists and copies winhttp.dll into the working
 * directory.
 */
using static Astrea.WorkshopBase;
using System.IO;
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Text;
using UnityEngine.EventSystems;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ModLoaderMod", menuName = "Mods/ModLoaderMod")]
    public class ModLoaderMod : ModBase
    {
        /// <summary>
        /// Passed to GetModFolderInfo to locate this mod loader's own folder.
        /// </summary>
        public const string id = "3170194409";
        public const string modsDisabledPartPath = @"\mods-disabled.txt";
        public const string modProjectsDisabledPartPath = @"\mod-projects-disabled.txt";


        private bool isInstalled = false;
        /// <summary>
        /// Pending flips for published mods: each id here reverses that id's current state in the
        /// published file when ApplyEnableDisableMod runs.
        /// </summary>
        private List<string> disableEnableByToggleModsList;
        /// <summary>
        /// Same role as the published list, for mod projects, keyed by folder name.
        /// </summary>
        private List<string> disableEnableByToggleModProjectList;
        private string publishedModsDisabledPath;
        private string modProjectsPath;
        private string modProjectsDisabledPath;

        public override string GetPartModFolder()
        {
            return @"\plugins";
        }

        public override void Initialize(bool isFirstTime = true)
        {
            LoadMod(isFirstTime);
        }

        /// <summary>
        /// The paths and pending lists are rebuilt on every call, so earlier unapplied flips are
        /// dropped. Only a first-time call sets isInitialized and makes sure both files exist.
        /// </summary>
        public void LoadMod(bool isFirstTime = true)
        {
            publishedModsDisabledPath = Application.persistentDataPath + modsDisabledPartPath;
            modProjectsDisabledPath = Application.persistentDataPath + modProjectsDisabledPartPath;

            modProjectsPath = Application.persistentDataPath + @"\YourModProjects";
            disableEnableByToggleModsList = new List<string>();
            disableEnableByToggleModProjectList = new List<string>();

            if (!isFirstTime)
            {
                return;
            }

            isInitialized = true;
            VerifyIfNeedsToCreateAnyFile();
        }

        /// <summary>
        /// Creates each missing list file empty and disposes the handle at once, so later readers
        /// and writers can open it.
        /// </summary>
        private void VerifyIfNeedsToCreateAnyFile()
        {
            if (!File.Exists(publishedModsDisabledPath))
            {
                File.Create(publishedModsDisabledPath).Dispose();
            }

            if (!File.Exists(modProjectsDisabledPath)) 
            {
                File.Create(modProjectsDisabledPath).Dispose();
            }
        }

        public void Reset() 
        {
            disableEnableByToggleModsList.Clear();
            disableEnableByToggleModProjectList.Clear();
        }

        /// <summary>
        /// Published ids come first and project ids after; an id listed in both files appears
        /// twice.
        /// </summary>
        public List<string> GetAllDisabledIdMods() 
        {
            VerifyIfNeedsToCreateAnyFile();

            List<string> disabledIdList = GetAllDisabledIdMods(publishedModsDisabledPath);
            disabledIdList.AddRange(GetAllDisabledIdMods(modProjectsDisabledPath));

            return disabledIdList;
        }

        /// <summary>
        /// Skips empty lines, whereas the public GetAllDisabledModsIds keeps them.
        /// </summary>
        private List<string> GetAllDisabledIdMods(string path) 
        {
            List<string> disabledIdList = new List<string>();

            using (StreamReader sr = new StreamReader(path))
            {
                string line = sr.ReadLine();
                while (line != null)
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        try
                        {
                            disabledIdList.Add(line);
                        }
                        catch (Exception)
                        {
                            
                        }
                    }
                    line = sr.ReadLine();
                }
            }

            return disabledIdList;
        }

        /// <summary>
        /// Returns early only when both doorstop_config.ini and winhttp.dll already exist in the
        /// working directory. Otherwise it writes the ini and copies the dll, and any exception is
        /// written to Console.
        /// </summary>
        public void CreateBepInExFiles()
        {
            string destinationDoorstop_config_File_Path = @".\doorstop_config.ini";

            string destinationWinhttpFilePath = @".\winhttp.dll";

            if (File.Exists(destinationDoorstop_config_File_Path) && File.Exists(destinationWinhttpFilePath)) 
            {
                Debug.Log($"BepInExFiles are already created");
                return;
            }

            try
            {
                using (FileStream fs = File.Create(destinationDoorstop_config_File_Path))
                {
                    string content = "";
                    // The loader's folder drives the paths below: the BepInEx preloader inside it,
                    // and its parent as the base directory for published mods.
                    ModFolderInfo folderInfo = modCanvas.CurrentWorkshop.GetModFolderInfo(id);
                    content += "[UnityDoorstop]\n";
                    content += "targetAssembly=" + folderInfo.folderPath + "\\BepInEx\\core\\BepInEx.Preloader.dll\n";
                    content += "redirectOutputLog=false\n";
                    content += "[MultiFolderLoader]\n";
                    DirectoryInfo modLoaderFolder = new DirectoryInfo(folderInfo.folderPath);
                    // For example, a loader folder Workshop\Loader gives baseDir=Workshop, the
                    // folder that holds it and its siblings.
                    content += "baseDir=" + modLoaderFolder.Parent.FullName + "\n";
                    content += "disabledModsListPath=" + publishedModsDisabledPath + "\n";
                    content += "enableAdditionalDirectories=true\n";
                    // A second section points the loader at the local project folder and its own
                    // disabled list.
                    content += "[MultiFolderLoader_ModProjects]\n";
                    content += "baseDir=" + modProjectsPath + "\n";
                    content += "disabledModsListPath=" + modProjectsDisabledPath + "\n";

                    byte[] info = new UTF8Encoding(true).GetBytes(content);

                    // Add some information to the file.
                    fs.Write(info, 0, info.Length);

                    File.Copy(folderInfo.folderPath + @"\winhttp.dll", destinationWinhttpFilePath);
                    Debug.Log($"BepInExFiles created");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Unlike GetAllDisabledIdMods, this does not create missing files and keeps empty lines,
        /// so a missing file makes StreamReader throw.
        /// </summary>
        public List<string> GetAllDisabledModsIDs()
        {
            List<string> disabledIdList = GetAllDisabledModsIds(publishedModsDisabledPath);
            disabledIdList.AddRange(GetAllDisabledModsIds(modProjectsDisabledPath));

            return disabledIdList;
        }

        public List<string> GetAllDisabledModsIds(string path)
        {
            List<string> disabledIdList = new List<string>();

            using (StreamReader sr = new StreamReader(path))
            {
                string line = sr.ReadLine();
                while (line != null)
                {
                    disabledIdList.Add(line);
                    line = sr.ReadLine();
                }
            }

            return disabledIdList;
        }

        /// <summary>
        /// Missing files are created first so the reads inside UpdateDisabledModsFile can open
        /// them. Reset then empties whatever is left in the pending lists.
        /// </summary>
        public void ApplyEnableDisableMod() 
        {
            VerifyIfNeedsToCreateAnyFile();

            UpdateDisabledModsFile(publishedModsDisabledPath, disableEnableByToggleModsList);
            UpdateDisabledModsFile(modProjectsDisabledPath, disableEnableByToggleModProjectList);

            Reset();
        }

        /// <summary>
        /// Applies pending flips as a symmetric difference. A file line that is also in the list is
        /// dropped, which re-enables it, and is removed from the list. Other lines are kept with
        /// tabs and line breaks stripped. Ids still left in the list are appended, which disables
        /// them. For example, a file holding A and B with pending B and C becomes A and C. Empty
        /// lines are dropped, the list passed in is changed, and exceptions are written to Console.
        /// </summary>
        private void UpdateDisabledModsFile(string path, List<string> disabledEnabledModsList)
        {
            try
            {
                string fileContent = "";
                using (StreamReader sr = new StreamReader(path))
                {
                    string line = sr.ReadLine();
                    while (line != null)
                    {
                        try
                        {
                            string lineString = line;
                            if (!string.IsNullOrEmpty(line))
                            {
                                if (disabledEnabledModsList.Contains(lineString))
                                {
                                    disabledEnabledModsList.Remove(lineString);
                                }
                                else
                                {
                                    line = Regex.Replace(line, @"\t|\n|\r", "");
                                    line += "\n";
                                    fileContent += line;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                        line = sr.ReadLine();
                    }
                }

                for (int i = 0; i < disabledEnabledModsList.Count; i++)
                {
                    fileContent += disabledEnabledModsList[i] + "\n";
                }

                // The file has been read fully and closed before this writer opens and truncates
                // it.
                StreamWriter sw = new StreamWriter(path);
                //Write a line of text
                sw.Write(fileContent);

                //Close the file
                sw.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// With verifyToggleOnOff set, a pending flip decides first: pending and not in the file
        /// returns true, while pending and already in the file returns false. Published flips are
        /// checked before project flips. Otherwise, or without the flag, the id counts as disabled
        /// if either file lists it. For example, if the file lists A and A is pending, the call
        /// returns false.
        /// </summary>
        public bool IsDisabledMod(string disabledId, bool verifyToggleOnOff = true) 
        {
            List<string> disabledIdPublishedList = GetAllDisabledModsIds(publishedModsDisabledPath);
            List<string> disabledIdProjectList = GetAllDisabledModsIds(modProjectsDisabledPath);

            if (verifyToggleOnOff)
            {
                if (disableEnableByToggleModsList.Contains(disabledId) && !disabledIdPublishedList.Contains(disabledId))
                {
                    return true;
                }
                else if (disableEnableByToggleModsList.Contains(disabledId) && disabledIdPublishedList.Contains(disabledId))
                {
                    return false;
                }
                else if (disableEnableByToggleModProjectList.Contains(disabledId) && !disabledIdProjectList.Contains(disabledId))
                {
                    return true;
                }
                else if (disableEnableByToggleModProjectList.Contains(disabledId) && disabledIdProjectList.Contains(disabledId))
                {
                    return false;
                }
            }

            return disabledIdPublishedList.Contains(disabledId) || disabledIdProjectList.Contains(disabledId);
        }

        /// <summary>
        /// Reads the mod's manifest to decide which pending list a click flips. A publishedId other
        /// than "0" that equals the folder name is flipped by that id in the published list. Every
        /// other case, including a folder whose name differs from a non-zero publishedId, is
        /// flipped by folder name in the project list. Read or parse errors are written to Console
        /// and nothing changes.
        /// </summary>
        public void EnableDisableMod(string modFolderPath) 
        {
            try
            {
                using (StreamReader file = new StreamReader(modFolderPath + manifestjsonPartPath))
                {
                    string folderName = Path.GetFileName(modFolderPath);
                    ModInfo modInfo = JsonConvert.DeserializeObject<ModInfo>(file.ReadToEnd());
                    if (modInfo.publishedId != "0") 
                    {
                        if(folderName == modInfo.publishedId)
                        {
                            if (disableEnableByToggleModsList.Contains(modInfo.publishedId))
                            {
                                disableEnableByToggleModsList.Remove(modInfo.publishedId);
                            }
                            else
                            {
                                disableEnableByToggleModsList.Add(modInfo.publishedId);
                            }
                        }
                        else 
                        {
                            EnableDisableLocalProject(folderName);
                        }
                    }
                    else 
                    {
                        EnableDisableLocalProject(folderName);
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// A first click adds the name as pending and a second click removes it, so two clicks
        /// cancel out.
        /// </summary>
        private void EnableDisableLocalProject(string folderName) 
        {

            if (disableEnableByToggleModProjectList.Contains(folderName))
            {
                disableEnableByToggleModProjectList.Remove(folderName);
            }
            else
            {
                disableEnableByToggleModProjectList.Add(folderName);
            }
        }

        /// <summary>
        /// Merges ids into the published disabled file without duplicates. Every existing non-empty
        /// line is kept, cleaned of tabs and line breaks. Ids already present are removed from the
        /// caller's list, and the remaining ids are appended. For example, a file holding A given
        /// ids A and B ends up holding A and B.
        /// </summary>
        public void TryToAddDisabledPublishedMod(List<string> idModToAddList) 
        {
            try
            {
                string fileContent = "";
                using (StreamReader sr = new StreamReader(publishedModsDisabledPath))
                {
                    string line = sr.ReadLine();
                    while (line != null)
                    {
                        try
                        {
                            string lineString = line;
                            if (!string.IsNullOrEmpty(line))
                            {
                                if (idModToAddList.Contains(lineString))
                                {
                                    idModToAddList.Remove(lineString);

                                    line = Regex.Replace(line, @"\t|\n|\r", "");
                                    line += "\n";
                                    fileContent += line;
                                }
                                else
                                {
                                    line = Regex.Replace(line, @"\t|\n|\r", "");
                                    line += "\n";
                                    fileContent += line;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                        line = sr.ReadLine();
                    }
                }

                for (int i = 0; i < idModToAddList.Count; i++)
                {
                    fileContent += idModToAddList[i] + "\n";
                }

                StreamWriter sw = new StreamWriter(publishedModsDisabledPath);
                //Write a line of text
                sw.Write(fileContent);

                //Close the file
                sw.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
            }
        }

        public void TryToRemoveDisabledModProject(string idModToRemove) 
        {
            TryToRemoveModId(modProjectsDisabledPath, idModToRemove);
        }

        public void TryToRemoveDisabledPublishedMod(string idModToRemove)
        {
            TryToRemoveModId(publishedModsDisabledPath, idModToRemove);
        }

        /// <summary>
        /// Rewrites the file without any line equal to idModToRemove. Empty lines are dropped too,
        /// tabs and line breaks are stripped from the rest, and exceptions are written to Console.
        /// </summary>
        private void TryToRemoveModId(string path, string idModToRemove) 
        {
            try
            {
                string fileContent = "";
                using (StreamReader sr = new StreamReader(path))
                {
                    string line = sr.ReadLine();
                    while (line != null)
                    {
                        try
                        {
                            string lineString = line;
                            if (!string.IsNullOrEmpty(line))
                            {
                                if (lineString != idModToRemove)
                                {
                                    line = Regex.Replace(line, @"\t|\n|\r", "");
                                    line += "\n";
                                    fileContent += line;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                        line = sr.ReadLine();
                    }
                }

                StreamWriter sw = new StreamWriter(path);
                //Write a line of text
                sw.Write(fileContent);

                //Close the file
                sw.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
            }
        }

        public override string GenerateReadmeContent()
        {
            return $"### if you will not use BepInEx to mod, you can delete this folder.\r\n\r\nStep-by-Step:\r\nPut here Mods created using BepInEx.\r\n";
        }
    }
}
