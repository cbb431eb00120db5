// Temporary: lets the build run until the serial issue's real classes land. Delete this file
// (or the class whose real one exists) when they do.
namespace Drive_S210 { public class S210DAL { public bool BeginCreatS210(bool isNew, string path) { return false; } } }
