/*
 * Exposes token retrieval and refresh as delegate properties rather than methods, so callers
 * invoke the returned functions with string, dictionary and cancellation arguments.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.DTO.User;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.User
{
    public interface ITokenService
    {
        Func<string, string, Dictionary<string, string>, CancellationToken, Task<TokenDto>> GetTokenAsync { get; }

        Func<string, Dictionary<string, string>, CancellationToken, Task<TokenDto>> RefreshTokenAsync { get; }
    }
}
