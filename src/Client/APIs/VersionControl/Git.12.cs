using IXVOTIA.Common.Utility;
using ixvotia.gerrit.api.Struct;
using IXVOTIA.Git2Sharp.Exceptions;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.APIs.Feature;
using IXVOTIA.SCM.Client.APIs.Feature.Ability;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Ability;
using IXVOTIA.SCM.Interface.OptionArg;
using IXVOTIA.Environment.Extension.Struct;
using IXVOTIA.Environment.Extension.Struct.FeatureCache;
using IXVOTIA.SCM.Client.APIs.FunctionOption;
using IXVOTIA.SCM.Interface.Option;
using System.Linq.Expressions;
using IXVOTIA.SCM.Client.Setting.Connection;
using Exceptions = IXVOTIA.Git2Sharp.Exceptions;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    partial class Git : SCMApi, IVersionControl
    {
    }
}
