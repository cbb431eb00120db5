// Stand-in for Siemens.Engineering (TIA Portal Openness). TIA Portal itself, the engineering
// host, is not rebuilt: this assembly keeps projects, devices, items and parameters in memory,
// saves a project to one file in its folder and opens it again. It holds only the types and
// members that InverterEdge calls; their behaviour is read off those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Siemens.Engineering.Cax;
using Siemens.Engineering.HW;
using Siemens.Engineering.Library;

namespace Siemens.Engineering
{
    public enum TiaPortalMode { WithoutUserInterface, WithUserInterface }

    public class TiaPortal
    {
        public TiaPortal(TiaPortalMode mode) { Projects = new ProjectComposition(); }

        public ProjectComposition Projects { get; }

        /// <summary>No engineering host runs on this machine, so no process is found.</summary>
        public static IList<TiaPortalProcess> GetProcesses() => new List<TiaPortalProcess>();
    }

    public class TiaPortalProcess
    {
        public TiaPortal Attach() => new TiaPortal(TiaPortalMode.WithUserInterface);
    }

    /// <summary>A read-only list, the shape of every composition the callers index and walk.</summary>
    [Serializable]
    public class Composition<T> : IEnumerable<T>
    {
        internal readonly List<T> List = new List<T>();
        public T this[int index] => List[index];
        public int Count => List.Count;
        public IEnumerator<T> GetEnumerator() => List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => List.GetEnumerator();
    }

    public class ProjectComposition : Composition<Project>
    {
        /// <summary>Makes the folder directory/name with the project file in it; an existing folder is refused.</summary>
        public Project Create(DirectoryInfo targetDirectory, string name)
        {
            var folder = new DirectoryInfo(Path.Combine(targetDirectory.FullName, name));
            if (folder.Exists)
                throw new IOException("The project folder " + folder.FullName + " already exists.");
            folder.Create();
            var project = new Project { Path = new FileInfo(Path.Combine(folder.FullName, name + ".ap17")), Portal = this };
            project.Save();
            List.Add(project);
            return project;
        }

        public Project Open(FileInfo path)
        {
            Project project;
            using (var stream = path.OpenRead())
                project = (Project)new BinaryFormatter().Deserialize(stream);
            project.Path = path;
            project.Portal = this;
            List.Add(project);
            return project;
        }
    }

    [Serializable]
    public class Project
    {
        [NonSerialized] internal FileInfo Path;
        [NonSerialized] internal ProjectComposition Portal;

        public DeviceComposition Devices { get; } = new DeviceComposition();
        public ProjectLibrary ProjectLibrary { get; } = new ProjectLibrary();

        public void Save()
        {
            using (var stream = File.Create(Path.FullName))
                new BinaryFormatter().Serialize(stream, this);
        }

        /// <summary>Closes the project without saving it.</summary>
        public void Close() => Portal.List.Remove(this);

        public T GetService<T>() where T : class => typeof(T) == typeof(CaxProvider) ? new CaxProvider(this) as T : null;
    }

    public class EngineeringAttributeInfo
    {
        public string Name { get; internal set; }
    }

    /// <summary>Deep copies through serialization: master copies and copied devices.</summary>
    internal static class Copier
    {
        public static byte[] Save(object value)
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, value);
            return stream.ToArray();
        }

        public static T Load<T>(byte[] data) => (T)new BinaryFormatter().Deserialize(new MemoryStream(data));
    }
}
