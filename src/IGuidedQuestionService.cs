/*
 * Contract for loading guided questions by a Guid and listing all guided question categories.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public interface IGuidedQuestionService
    {
        Task<List<GuidedQuestion>> GetQuestionsAsync(Guid id);
        Task<List<GuidedQuestionCategory>> GetCategoriesAsync();
    }
}
