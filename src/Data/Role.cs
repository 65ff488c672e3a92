/*
 * Names a role and holds the users that have it.
 */
using System.Collections.Generic;

namespace SolveVel.BlazorApp.Data
{
    public class Role
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public IEnumerable<User> Users { get; set; }
    }
}
