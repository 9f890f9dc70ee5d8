#region Using Directives

using AutoMapper;
using codPlanCodeT.Domain;
using codPlanCodeT.Domain.DTOs;

#endregion

namespace codPlanCodeT.Interface.AutoMapperProfile
{
    /// <summary>
    /// AutoMapper Profile class of codPlanCode.
    /// </summary>
    public class codPlanCodeProfile : Profile
    {
        protected override void Configure()
        {
            // Maps both directions so records convert to DTOs and back; Configure registers them
            // on the static Mapper when the profile is added.
            Mapper.CreateMap<codPlanCode, codPlanCodeDTO>();
            Mapper.CreateMap<codPlanCodeDTO, codPlanCode>();
        }
    }
}
