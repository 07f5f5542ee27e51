using System;
using AutoMapper;

namespace Miravia.Application {
    /// <summary>
    /// Maps an exception to the error report that ErrorReporter posts; AppVersion is set there.
    /// </summary>
    public class ExceptionProfile : Profile {
        public ExceptionProfile() {
            CreateMap<Exception, AppErrorLogRequest>()
                .ForMember(d => d.Exception, o => o.MapFrom(s => s.GetType().Name))
                .ForMember(d => d.RawException, o => o.MapFrom(s => s.ToString()))
                .ForMember(d => d.AppVersion, o => o.Ignore());
        }
    }
}
