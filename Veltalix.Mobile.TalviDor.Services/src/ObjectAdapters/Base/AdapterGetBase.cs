using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Services.ObjectAdapters.Base
{
    /// <summary>
    /// Base class for all adapters that convert a Dto to a BusinessObject
    /// </summary>
    /// <typeparam name="TDto">Dto type</typeparam>
    /// <typeparam name="TModel">BusinessObject type</typeparam>
    public abstract class AdapterGetBase<TDto, TModel>
        where TDto : class
        where TModel : class
    {
        /// <summary>
        /// Convert one Dto to a BusinessObject
        /// </summary>
        public abstract TModel Adapt(TDto dto);

        /// <summary>
        /// Convert a list of Dto object to a list of BusinessObject
        /// </summary>
        public List<TModel> Adapt(List<TDto> dtos)
        {
            // Null or empty input gives a new empty list, never null.
            if (dtos == null || dtos.Count == 0)
            {
                return new List<TModel>(0);
            }
            var result = new List<TModel>(dtos.Count);
            foreach (var dto in dtos)
            {
                var newBo = Adapt(dto);
                // Items that the single-item Adapt turns into null are dropped. The result can be
                // shorter than the input: three dtos, one of them null, give two models.
                if (newBo != null)
                {
                    result.Add(newBo);
                }
            }
            return result;
        }
    }
}
