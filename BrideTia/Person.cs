/*
 * Plain data holder for an ID, name, age and email.
 */
namespace BrideTia
{
    public class Person
    {
        public int Id { get; set; }

        public string Name { get; set; }
        public int Age { get; set; }
        public string Email { get; set; }

    }

    
}
