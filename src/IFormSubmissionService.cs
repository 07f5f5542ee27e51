/*
 * Contract for submitting sample and take-next-step requests; each call returns a dictionary that
 * maps strings to string lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public interface IFormSubmissionService
    {
        Task<Dictionary<string, List<string>>> SubmitSamples(GetSamplesRequest input);
        Task<Dictionary<string, List<string>>> SubmitTakeNextStep(TakeNextStepRequest input);
    }
}
