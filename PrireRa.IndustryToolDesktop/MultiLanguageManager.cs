/*
 * Switches the application's string resources between cultures. It loads XAML resource
 * dictionaries from a StringResource folder beside the executable and merges them into a
 * ResourceDictionary passed to the constructor. SetCultureByName picks a file, LoadLanguageXaml
 * parses it and puts it in MergedDictionaries in place of the one it added last time, and
 * GetResource then reads strings from the combined dictionary. The constructor fixes the folder
 * path and target dictionary that every other method relies on. A skin dictionary is tracked and
 * swapped in the same way.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop
{
    public class MultiLanguageManager
    {
        private readonly ResourceDictionary _resources;
        private ResourceDictionary _languageRd;
        private ResourceDictionary _skinRd;

        private readonly string subPath;
        public string CurrentCultureName { get; protected set; }
        public MultiLanguageManager(ResourceDictionary resources)
        {
            subPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StringResource");
            _resources = resources;
        }

        public void SetCultureByName(string cultureName = null)
        {
            // With no argument the current thread culture is used. For example, with culture de-DE
            // and no StringResource/de-DE.xaml, the en-US.xaml fallback is loaded and
            // CurrentCultureName becomes en-US.
            string xaml = Path.Combine(subPath, (cultureName ?? CultureInfo.CurrentCulture.Name) + ".xaml");
            string xaml_default= Path.Combine(subPath, "en-US.xaml");
            if (File.Exists(xaml))
            {
                LoadLanguageXaml(xaml);
                CurrentCultureName = cultureName ?? CultureInfo.CurrentCulture.Name;
            }
            else if(File.Exists(xaml_default))
            {
                LoadLanguageXaml(xaml_default);
                CurrentCultureName = "en-US";
            }
            else
            {
                // When neither file exists, any language dictionary merged earlier stays in place
                // and only the name is cleared.
                CurrentCultureName = String.Empty;
            }
        }

        public List<string> GetAllCultureNames()
        {
            List<string> cultureNames = new List<string>();

            // Each file name minus its extension is reported as a culture name, so en-US.xaml
            // yields en-US; GetFiles throws if the folder does not exist.
            DirectoryInfo dirInfo = new DirectoryInfo(subPath);
            FileInfo[] dirs = dirInfo.GetFiles("*.xaml");

            if (dirs != null)
            {
                foreach (FileInfo file in dirs)
                {
                    cultureNames.Add(Path.GetFileNameWithoutExtension(file.Name));
                }
            }

            return cultureNames;
        }

        public string GetResource(string key)
        {
            if (_resources != null && !string.IsNullOrEmpty(key))
            {
                try
                {
                    if (_resources.Contains(key))
                    {
                        // A key stored with a null value makes ToString throw, which the catch
                        // below turns into an empty string.
                        return _resources[key].ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                catch(NullReferenceException ex)
                {
                    return string.Empty;
                }



            }
            else
            {
                return string.Empty;
            }
        }

        public void ShowErrorMessageBox(string message, Window owner)
        {
            Views.PrireRaMessageBox.Show(message, string.Empty, Models.PrireraMessageBoxButton.Close, Models.PrireraMessageBoxImage.Error, owner);
        }

        private bool LoadLanguageXaml(string file)
        {
            ResourceDictionary languageRd = null;
            try
            {
                // A file that is missing or not valid XAML leaves languageRd null, so the method
                // returns false and the merged dictionaries are unchanged.
                languageRd = new ResourceDictionary { Source = new System.Uri(file) };
            }
            catch (Exception ex)
            {
            }

            if (languageRd != null)
            {
                // The index is -1 on the first load or if the old dictionary was removed
                // elsewhere. Replacing in place keeps its position, which matters because later
                // merged dictionaries win on duplicate keys.
                int index = _languageRd == null ? -1 : _resources.MergedDictionaries.IndexOf(_languageRd);
                if (index == -1)
                {
                    _resources.MergedDictionaries.Add(languageRd);
                }
                else
                {
                    _resources.MergedDictionaries[index] = languageRd;
                }

                _languageRd = languageRd;
                return true;
            }

            return false;
        }

        private bool LoadSkinXaml(string file)
        {
            ResourceDictionary resource = null;
            try
            {
                resource = new ResourceDictionary { Source = new System.Uri(file) };
            }
            catch (Exception ex)
            {  
            }
            if (resource != null)
            {
                int index = _skinRd == null ? -1 : _resources.MergedDictionaries.IndexOf(_skinRd);
                if (index == -1)
                {
                    _resources.MergedDictionaries.Add(resource);
                }
                else
                {
                    _resources.MergedDictionaries[index] = resource;
                }

                _skinRd = resource;
                return true;
            }

            return false;
        }
    }
}
