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
        public codPlanCodeProfile()
        {
            // Maps both directions so records convert to DTOs and back; they reach the static Mapper
            // when Mapper.Initialize adds the profile.
            CreateMap<codPlanCode, codPlanCodeDTO>();
            CreateMap<codPlanCodeDTO, codPlanCode>();
        }
    }
}
