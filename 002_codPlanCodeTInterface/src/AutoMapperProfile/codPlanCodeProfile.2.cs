using AutoMapper;
using codPlanCodeT.Domain;
using codPlanCodeT.Domain.DTOs;

namespace codPlanCodeT.Interface.AutoMapperProfile
{
    public class codPlanCodeProfile : Profile
    {

        protected override void Configure()
        {
            // Registered on the static Mapper, not the profile; both directions are needed for
            // display and storage conversions.
            Mapper.CreateMap<codPlanCode, codPlanCodeDTO>();
            Mapper.CreateMap<codPlanCodeDTO, codPlanCode>();
        }
    }
}
