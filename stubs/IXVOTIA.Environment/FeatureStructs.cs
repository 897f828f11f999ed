// Stand-in for the maker's IXVOTIA.Environment library (the feature-list and feature-cache records
// of IXVOTIA.Environment.Extension.Struct and .Interface), which it replaces. Plain .NET classes;
// they are read and written as JSON with Newtonsoft.Json.
using IXVOTIA.Environment.Extension.Interface;
using Newtonsoft.Json;
using System.Linq;

namespace IXVOTIA.Environment.Extension.Interface
{
    /// <summary>A server that holds feature repositories.</summary>
    public interface IFeatureServer
    {
    }
}

namespace IXVOTIA.Environment.Extension.Struct
{
    /// <summary>
    /// The feature servers and their repositories that a host hands to a clone.
    /// </summary>
    public class FeatureListCache
    {
        public FeatureServer[] Servers { get; set; }

        public class FeatureServer : IFeatureServer
        {
            public string URL { get; set; }

            /// <summary>
            /// Order of login: values above 0 first, ascending, then values below 0; 0 skips the server.
            /// Null counts as -1.
            /// </summary>
            public int? Priority { get; set; }

            /// <summary>Null means active.</summary>
            public bool? Active { get; set; }

            /// <summary>The server type code (IXVOTIA.SCM eServerType); null or 0 means detect it.</summary>
            public int? ServerType { get; set; }

            public FeatureRepository[] Features { get; set; }
        }

        public class FeatureRepository
        {
            public string Name { get; set; }

            public string URL { get; set; }

            /// <summary>Null means active.</summary>
            public bool? Active { get; set; }

            public bool Writable { get; set; }

            public bool? IsProject { get; set; }
        }
    }

    /// <summary>
    /// What a local Git cache holds: its remotes, the features each remote serves, and tags.
    /// </summary>
    public class FeatureCache
    {
        public Remote[] Remotes { get; set; }

        public GitTag[] GitTags { get; set; }

        /// <summary>True when GitTags holds entries.</summary>
        [JsonIgnore]
        public bool IsGitTagsSatisfy => GitTags != null && GitTags.Length > 0;

        public class Remote
        {
            public string Name { get; set; }

            public string URL { get; set; }

            /// <summary>Null when there are none.</summary>
            public string[] FeatureNames { get; set; }

            /// <summary>Null when there are none.</summary>
            public string[] ProjectFeatures { get; set; }

            /// <summary>The repository type code (IXVOTIA.SCM eRepositoryType; 2 is Git).</summary>
            public int? RepoType { get; set; }

            /// <summary>The server type code (IXVOTIA.SCM eServerType).</summary>
            public int? ServerType { get; set; }

            /// <summary>True when FeatureNames holds non-empty names.</summary>
            [JsonIgnore]
            public bool IsFeaturesSatisfy => FeatureNames != null && FeatureNames.Length > 0 && FeatureNames.All(n => !string.IsNullOrEmpty(n));

            /// <summary>True when ProjectFeatures holds non-empty names.</summary>
            [JsonIgnore]
            public bool IsProjectsSatisfy => ProjectFeatures != null && ProjectFeatures.Length > 0 && ProjectFeatures.All(n => !string.IsNullOrEmpty(n));
        }

        public class GitTag
        {
            public string CatalogVersion { get; set; }
        }
    }
}
