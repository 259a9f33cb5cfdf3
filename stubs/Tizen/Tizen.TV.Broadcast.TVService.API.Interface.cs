// Stand-in for the platform API `Tizen.TV.Broadcast.TVService.API.Interface`: the tuner's source control,
// service look-up and service navigation.
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    public interface ISourceControl : IDisposable
    {
        int GetCurrentSourceInfo(ref Source source);
        int SetSource(Source source);
        int SetSource(Source source, string option);
        int SetSource(Source source, ulong serviceId);
    }

    public interface IService : IDisposable
    {
        int FindService(CriteriaHelper criteria, ServiceData data, bool firstOnly);
    }

    public interface IServiceNavigation : IDisposable
    {
        int GetServiceList(CriteriaHelper criteria, List<ServiceData> list);
        int GetTvMode(TvMode mode);
        int GetServiceList(CriteriaHelper criteria, List<ServiceData> list, TvMode mode, ServiceListType listType, bool includeHidden);
        int GetCurrentServiceInfo(CriteriaHelper criteria, ServiceData data);
    }
}
