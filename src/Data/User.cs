using System;
using System.Collections.Generic;

namespace SolveVel.BlazorApp.Data
{
    /// <summary>
    /// A staff account as the server returns it on sign-in, with its tokens; Name and Password are
    /// what the sign-in form posts.
    /// </summary>
    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public Role Role { get; set; }
        public string AccessToken { get; set; }
        public DateTime AccessTokenExpirationDate { get; set; }
        public ICollection<RefreshToken> RefreshTokens { get; set; }
    }
}
