/*
 * Contract for fetching all journeys as a list of JourneyDto.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public interface IJourneyService
    {
        Task<List<JourneyDto>> GetAllAsync();
    }
}
